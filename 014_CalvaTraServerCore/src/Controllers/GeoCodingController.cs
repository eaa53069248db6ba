/*
 * Lets an authenticated legacy server ask for an entity's geocodes to be refreshed. Each endpoint
 * loads one customer, name, vendor or employee by id together with its ZipCode, and hands it to
 * the geocoding service. It answers 200 once the service finishes, and only an exception changes
 * that outcome.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class GeoCodingController : ControllerBase
    {
        private readonly CompanyDbContext context;
        private readonly GeocodingService geocodingService;

        public GeoCodingController(CompanyDbContext context, GeocodingService geocodingService)
        {
            this.context = context;
            this.geocodingService = geocodingService;
        }

        [HttpPost("code/customers/{id}")]
        async public Task<IActionResult> GeoCodeCustomer(string id)
        {
            //grab the Customer, with its zipcode for the geocoding service
            var customer = await context.Customer.Include(c => c.ZipCode).FirstOrDefaultAsync(c => c.Id == id);
            // When no row matches, FirstOrDefaultAsync yields null, and that null is passed to the
            // service unchanged.
            await geocodingService.UpdateCustomerGeocodesAsync(customer);
            // Ok is returned whatever the service did, unless it threw.
            return Ok();
        }

        [HttpPost("code/names/{id}")]
        async public Task<IActionResult> GeoCodeName(string id)
        {
            //grab the Name, with its zipcode for the geocoding service
            var name = await context.Name.Include(c => c.ZipCode).FirstOrDefaultAsync(c => c.Id == id);
            // Same flow as for customers, here with the Name entity; a missing id again reaches
            // the service as null.
            await geocodingService.UpdateNameGeocodesAsync(name);
            return Ok();
        }

        [HttpPost("code/vendors/{id}")]
        async public Task<IActionResult> GeoCodeVendor(string id)
        {
            //grab the Vendor, with its zipcode for the geocoding service
            var vendor = await context.Vendor.Include(c => c.ZipCode).FirstOrDefaultAsync(c => c.Id == id);
            // Same flow again for vendors, with the response fixed at 200.
            await geocodingService.UpdateVendorGeocodesAsync(vendor);
            return Ok();
        }


        [HttpPost("code/employees/{id}")]
        async public Task<IActionResult> GeoCodeEmployee(string id)
        {
            //grab the Employee, with its zipcode for the geocoding service
            var employee = await context.Employee.Include(c => c.ZipCode).FirstOrDefaultAsync(c => c.Id == id);
            // Same flow again for employees, with the response fixed at 200.
            await geocodingService.UpdateEmployeeGeocodesAsync(employee);
            return Ok();
        }
    }
}
