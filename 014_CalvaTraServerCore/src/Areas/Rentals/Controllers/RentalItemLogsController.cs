/*
 * Serves rental item logs as JSON. Each action uses RentalItemLogsService for storage and
 * RentalItemLogEditMapper to convert between the stored RentalItemLog and the RentalItemLogEdit
 * shape that clients send and receive. Reads sort by item id before mapping. Writes map the
 * incoming edit to an entity, save it, then map the saved result back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    public class RentalItemLogsController : ControllerBase
    {
        private RentalItemLogEditMapper mapper;
        private RentalItemLogsService service;

        public RentalItemLogsController(RentalItemLogsService service, RentalItemLogEditMapper mapper)
        {
            this.mapper = mapper;
            this.service = service;
        }

        [HttpGet("{id}")]
        public async Task<JsonResult> IndexAsync(string id)
        {
            List<RentalItemLog> logs = await service.GetByRentalIdAsync(id);
            // The service returns the whole list first, then sorting by ItemId and mapping happen
            // in memory.
            return new JsonResult(logs.OrderBy(l => l.ItemId)
                .Select(l => mapper.Map(l))
                .ToList());
        }

        /// <summary>
        /// Both route templates reach this one action. The itemId and rentalId route values are not
        /// bound to parameters, so only the body supplies data.
        /// </summary>
        [HttpPost("item/{itemId}/items")]
        [HttpPost("{rentalId}/items")]
        public async Task<JsonResult> Add([FromBody] RentalItemLogEdit logEdit)
        {
            // Status is set to 1 before mapping, so any status a client sends is overwritten when
            // a log is created.
            logEdit.Status = 1;
            var result = await service.AddAsync(mapper.Map(logEdit));
            return new JsonResult(mapper.Map(result));
        }

        [HttpPut("item/{itemId}/items")]
        [HttpPut("{rentalId}/items")]
        public async Task<JsonResult> Update([FromBody] RentalItemLogEdit logEdit)
        {
            var log = await service.GetByIdAsync(logEdit.Id);
            // The edit is copied onto the stored log, so the update changes the loaded entity
            // instead of one built only from the body.
            mapper.Map(logEdit, log);
            var result = await service.UpdateAsync(log);
            return new JsonResult(mapper.Map(result));
        }

        [HttpDelete("item/{itemId}/items")]
        [HttpDelete("{rentalId}/items")]
        public async Task<IActionResult> Delete([FromBody] RentalItemLogEdit logEdit)
        {
            // Only the body's Id is used. Every other field in the edit is ignored.
            await service.DeleteAsync(logEdit.Id);
            return Ok();
        }


        [HttpGet("item/{id}")]
        public async Task<JsonResult> ItemIndexAsync(string id)
        {
            List<RentalItemLog> itemLogs = await service.GetByItemIdAsync(id);
            List<RentalItemLogEdit> logs = itemLogs.OrderBy(l => l.ItemId)
                .Select(l => mapper.Map(l))
                .ToList();
            return new JsonResult(logs);
        }


        [HttpGet("rental/{rentalId}")]
        public async Task<JsonResult> LastLogAsync(string rentalId)
        {
            var log = await service.GetLastLogAsync(rentalId);
            // The log is returned without passing through the mapper, unlike the other reads.
            return new JsonResult(log);
        }
    }
}
