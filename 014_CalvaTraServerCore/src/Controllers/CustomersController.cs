/*
 * Reads customers from the company database for the API: a search that returns at most fifty
 * customers in Id order, the full list, and a single customer by key.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions;
using static NinjaNye.SearchExtensions.FluentStringSearch;

namespace CalvaTra.Server.Core.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CustomersController : ControllerBase
    {
        private readonly CompanyDbContext _context;

        public CustomersController(CompanyDbContext context)
        {
            _context = context;
        }

        [HttpGet("dropdownSearch/{query?}")]
        async public Task<IEnumerable<Customer>> SearchAsync(string query)
        {
            var customers = _context.Customer.OrderBy(c => c.Id).AsQueryable();

            if (!string.IsNullOrWhiteSpace(query))
            {               
                // Both the query and the names are lower-cased, and the query is split on single
                // spaces. Every piece must occur in the name, so "acme tool" matches "Tool Acme
                // Inc".
                var pieces = query.ToLower().Split(' ');
                customers = customers.Search(r => r.Name.ToLower()).ContainingAll(pieces);   
            }

            var topCustomers = await customers.Take(50).ToListAsync();

            return topCustomers;
        }

        // GET: api/Customers
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Customer>>> GetCustomer()
        {
            // Unlike the search, this returns every customer with no limit.
            var topCustomers = await _context.Customer.ToListAsync();

            return topCustomers;
        }

        // GET: api/Customers/5
        [HttpGet("{id}")]
        async public Task<ActionResult<Customer>> GetCustomer(string id)
        {
            // FindAsync looks up by primary key; no match gives 404.
            var customer =  await _context.Customer.FindAsync(id);

            if (customer == null)
            {
                return NotFound();
            }

            return customer;
        }
    }
}
