/*
 * Serves customer and contact-name lookups for the SMS area, each as a JSON list of Id, Name and
 * Number. Filter and KendoFilter give the request's filter parameters a shape to bind to, but only
 * the names lookup reads any of it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.Areas.SMS.Controllers
{
    [Area("sms")]
    [Route("api/[area]/[controller]")]
    public class CustomersController : Controller
    {
        private readonly CompanyDbContext context;
        public CustomersController(CompanyDbContext context)
        {
            this.context = context;
        }
        [HttpGet]
        public async Task<IActionResult> GetCustomersAsync(Filter filter)
        {
            // The filter argument is not read, so every customer is returned, with its office
            // phone as Number.
            var custs = await context.Customer.Select(c => new { Id = c.Id, Name = c.Name, Number = c.OfficePhone }).ToListAsync();
            return Ok(custs);
        }
        [HttpGet("names")]
        public async Task<IActionResult> GetNamesAsync([FromQuery]Filter filter)
        {
            // Matches only the first filter's Value, as a case-insensitive substring of FullName.
            // Field, Operator, IgnoreCase and Logic play no part, and a null or empty Filters list
            // makes First throw.
            var names = await context.Name.Where(n => n.FullName.ToLower().Contains(filter.Filters.First().Value.ToLower())).Select(c => new { Id = c.Id, Name = c.FullName, Number = c.Phone }).ToListAsync();
            return Ok(names);
        }
    }

    public class Filter {
        public List<KendoFilter> Filters { get; set; }
        public string Logic { get; set; }
    }
    public class KendoFilter {
        public string Value { get; set; }
        public string Field { get; set; }
        public string Operator { get; set; }
        public bool IgnoreCase { get; set; }
    }
}
