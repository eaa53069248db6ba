/*
 * HTTP API behind a rental's surcharges grid. It lists the surcharges of one rental, adds, updates
 * and deletes single surcharges, and lists the items a charge can be based on. Each action hands
 * its input straight to the injected RentalSurchargesService and returns what that service
 * returns. The controller keeps no state of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    /// <summary>The surcharges grid of the rental screens (partial SurchargesEdit).</summary>
    [Area("rentals")]
    [Route("api/[area]/surcharge")]
    public class SurchargeController : Controller
    {
        private readonly RentalSurchargesService service;

        public SurchargeController(RentalSurchargesService service)
        {
            this.service = service;
        }

        [HttpGet]
        public async Task<List<RentalSurcharge>> IndexAsync(string rentalId)
        {
            // The rentalId comes from the query string. The method returns whatever list the
            // service builds for that id.
            return await service.RentalSurchargesForRentalAsync(rentalId);
        }

        [HttpPost]
        public async Task<RentalSurcharge> AddAsync([FromBody] RentalSurcharge charge)
        {
            return await service.AddAsync(charge);
        }

        [HttpPut]
        public async Task<RentalSurcharge> UpdateAsync([FromBody] RentalSurcharge charge)
        {
            return await service.UpdateAsync(charge);
        }

        [HttpDelete]
        public async Task<IActionResult> DeleteAsync([FromBody] RentalSurcharge charge)
        {
            // The whole surcharge arrives in the body, but only its Id reaches the service. The
            // other fields are ignored. Ok() answers with no content.
            await service.DeleteAsync(charge.Id);
            return Ok();
        }

        /// <summary>The charge items, each with its list price as the price the window copies into a charge.</summary>
        [HttpGet("surchargeItems")]
        public async Task<IEnumerable<object>> SurchargeItemsAsync()
        {
            // The items are projected to anonymous objects holding Id, Description and Price.
            // ListPrice is renamed to Price, so the client sees Price as the field to copy.
            return (await service.GetSurchargeItemsAsync()).Select(i => new { i.Id, i.Description, Price = i.ListPrice });
        }
    }
}
