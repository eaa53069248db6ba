/*
 * Read-only HTTP API for three rental task lists: deliveries, pickups and yard. Each GET endpoint
 * awaits one RentalsService query and returns its TaskViewListItem rows as they come, with no
 * filtering, paging or parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    /// <summary>The dispatcher, trucking and yard lists.</summary>
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class TasksController : Controller
    {
        private readonly RentalsService service;

        public TasksController(RentalsService service)
        {
            this.service = service;
        }

        [HttpGet("deliveries")]
        public async Task<List<TaskViewListItem>> DeliveriesAsync() => await service.GetDeliveriesAsync();

        [HttpGet("pickups")]
        public async Task<List<TaskViewListItem>> PickupsAsync() => await service.GetPickupsAsync();

        [HttpGet("yard")]
        public async Task<List<TaskViewListItem>> YardAsync() => await service.GetYardTaskViewListItemsAsync();
    }
}
