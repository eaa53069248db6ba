/*
 * Returns a customer's rentals as JSON. It reads them straight from CompanyDbContext and converts
 * each one with TaskViewListItemMapper.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class ReportsController : Controller
    {
        private CompanyDbContext context;
        private TaskViewListItemMapper mapper;

        public ReportsController(CompanyDbContext context, TaskViewListItemMapper mapper)
        {
            this.context = context;
            this.mapper = mapper;
        }


        public async Task<JsonResult> GetRentalsByCustomerAsync(string customerId)
        {
            // Both Include calls load the customer and shipping customer in the same query, so the
            // mapper can read them. Rentals are matched only on CustomerId.
            var rentals = await context.Rentals.Include(r => r.Customer).Include(r => r.ShippingCustomer).Where(c => c.CustomerId == customerId).ToListAsync();

            return Json(rentals.Select(r => mapper.Map(r)).ToList());
        }
    }
}
