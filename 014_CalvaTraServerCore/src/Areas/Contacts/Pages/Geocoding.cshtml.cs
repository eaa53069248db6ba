/*
 * Lets a user queue geocoding for contact records. A GET shows how many customers, names and
 * vendors exist. A POST finds the records with a street address and zip code but no usable stored
 * location, for each record type whose checkbox is set and for employees on every post, and
 * schedules one Hangfire job per record. Each job runs ProcessTaskAsync, which sets up an HTTP
 * context carrying the company id captured when the job was scheduled, opens a service scope and
 * passes the record to the matching GeocodingService method. A separate POST geocodes one customer
 * by id at once, inside the request.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Hangfire;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Server.Core.Areas.Contacts.Pages
{
    public class GeocodingModel : PageModel
    {
        private readonly CompanyDbContext context;
        private readonly IConfiguration config;
        private readonly GeocodingService geocodingService;

        /// <summary>
        /// Kept so background jobs, which receive null for their host argument, can still reach the
        /// application's root services.
        /// </summary>
        private readonly IHost host;

        /// <summary>
        /// Form checkboxes that choose which record types a POST queues. Each defaults to true, so
        /// all three start selected.
        /// </summary>
        [BindProperty]
        public bool Customers { get; set; } = true;
        [BindProperty]
        public bool Names { get; set; } = true;
        [BindProperty]
        public bool Vendors { get; set; } = true;

        public GeocodingModel(CompanyDbContext context, IConfiguration config, GeocodingService geocodingService, IHost host)
        {
            this.context = context;
            this.config = config;
            this.geocodingService = geocodingService;
            this.host = host;
        }

        /// <summary>
        /// Filled only by OnGet, for display. No employee count is kept, even though a POST also
        /// queues employees.
        /// </summary>
        public int CustomersCount { get; set; }
        public int NamesCount { get; set; }
        public int VendorsCount { get; set; }

        [BindProperty]
        public bool HardReload { get; set; }

        public void OnGet()
        {
            CustomersCount = context.Customer.Count();
            NamesCount = context.Name.Count();
            VendorsCount = context.Vendor.Count();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // This delay is never changed, so every job scheduled by one post becomes due about
            // one second later, whatever batch it falls in.
            int delayInSeconds = 1;

            if (Customers)
            {
                // A customer qualifies when it has no locations, or when every location lacks
                // coordinates, lacks a street, or was updated before the customer was. The last
                // case catches an address edited after geocoding. Customers without a street
                // address or zip code are skipped.
                var customers = await context.Customer
                    .Include(c => c.ZipCode)
                    .Where(c => c.Locations.Count == 0 || c.Locations.All(l => l.Coordinates == null || l.Updated < c.Updated || string.IsNullOrEmpty(l.Street)))
                    .Where(c => !string.IsNullOrEmpty(c.StreetAddress) && c.ZipCode != null)
                    .ToListAsync();

                // Index / 10 is integer division, so records 0–9 form group 0 and 10–19 form group
                // 1, and record 23 lands in group 2. The nested loops visit every record in every
                // group, so each record gets its own job.
                var groups = customers.Select((c, i) => new { Customer = c, Index = i }).GroupBy(g => g.Index / 10);

                foreach (var group in groups)
                {
                    foreach (var customer in group)
                    {
                        // Hangfire serializes the method call, so the customer entity is stored with
                        // the job and deserialized when it runs, not passed as a live object; the host
                        // cannot be serialized and is passed as null (ProcessTaskAsync uses its own).
                        // The locations are not loaded with the records: each points back at its
                        // record, a loop the serializer refuses, and the jobs do not read them.
                        BackgroundJob.Schedule(() => ProcessTaskAsync(customer.Customer, null, null, null, null, Request.GetCompanyId()), TimeSpan.FromSeconds(delayInSeconds));
                    }
                }
            }

            if (Names)
            {
                // Same test as for customers, without the Updated comparison, so a geocoded name
                // whose address changed later is not picked up again.
                var names = await context.Name
                    .Include(c => c.ZipCode)
                    .Where(c => c.Locations.Count == 0 || c.Locations.All(l => l.Coordinates == null || string.IsNullOrEmpty(l.Street)))
                    .Where(c => !string.IsNullOrEmpty(c.StreetAddress) && c.ZipCode != null)
                    .ToListAsync();

                var groups = names.Select((n, i) => new { Name = n, Index = i }).GroupBy(g => g.Index / 10);

                foreach (var group in groups)
                {
                    foreach (var name in group)
                    {
                        // Request.GetCompanyId() is evaluated now, while the request exists, and
                        // its value is stored with the job for ProcessTaskAsync.
                        BackgroundJob.Schedule(() => ProcessTaskAsync(null, name.Name, null, null, null, Request.GetCompanyId()), TimeSpan.FromSeconds(delayInSeconds));
                    }
                }
            }

            if (Vendors)
            {
                var vendors = await context.Vendor
                    .Include(c => c.ZipCode)
                    .Where(c => c.Locations.Count == 0 || c.Locations.All(l => l.Coordinates == null || string.IsNullOrEmpty(l.Street)))
                    .Where(c => !string.IsNullOrEmpty(c.StreetAddress) && c.ZipCode != null)
                    .ToListAsync();

                var groups = vendors.Select((v, i) => new { Vendor = v, Index = i }).GroupBy(g => g.Index / 10);

                foreach (var group in groups)
                {
                    foreach (var vendor in group)
                    {
                        BackgroundJob.Schedule(() => ProcessTaskAsync(null, null, vendor.Vendor, null, null, Request.GetCompanyId()), TimeSpan.FromSeconds(delayInSeconds));
                    }
                }
            }

            // Employees have no checkbox; they are queued on every post, after whichever other
            // types were selected.
            var employees = await context.Employee
                .Include(c => c.ZipCode)
                .Where(c => c.Locations.Count == 0 || c.Locations.All(l => l.Coordinates == null || string.IsNullOrEmpty(l.Street)))
                .Where(c => !string.IsNullOrEmpty(c.StreetAddress) && c.ZipCode != null)
                .ToListAsync();

            var employeeGroups = employees.Select((e, i) => new { Employee = e, Index = i }).GroupBy(g => g.Index / 10);

            foreach (var group in employeeGroups)
            {
                foreach (var employee in group)
                {
                    BackgroundJob.Schedule(() => ProcessTaskAsync(null, null, null, employee.Employee, null, Request.GetCompanyId()), TimeSpan.FromSeconds(delayInSeconds));
                }
            }

            // Redirecting after the POST means a browser refresh reloads the GET instead of
            // posting again and queuing duplicate jobs.
            return Redirect("/contacts/geocoding");
        }

        [BindProperty]
        public string CustomerId { get; set; }

        public async Task<IActionResult> OnPostCustomerAsync()
        {
            // If no customer has the posted id, FirstOrDefaultAsync yields null, and that null is
            // passed to the service as is.
            var customer = await context.Customer.Include(c => c.ZipCode).FirstOrDefaultAsync(c => c.Id == CustomerId);

            await geocodingService.UpdateCustomerGeocodesAsync(customer);

            return Redirect("/contacts/geocoding");
        }

        /// <summary>
        /// Each job scheduled above passes exactly one non-null record. If several were given, they
        /// would be updated in the order customer, name, vendor, employee.
        /// </summary>
        public async Task ProcessTaskAsync(Customer customer, Name name, Vendor vendor, Employee employee, IHost host, string companyId)
        {
            // The host cannot travel as a job argument (the jobs pass null): the one this job's page was built with is
            // used, and the job's company goes where GetCompanyId() reads it, so the scopes below open its database.
            host ??= this.host;
            var accessor = host.Services.GetService<IHttpContextAccessor>();
            // A context is created only when none is current, as in a background worker. Inside a
            // live request the existing context and its company are kept, and companyId is not
            // written.
            if (accessor != null && accessor.HttpContext == null)
            {
                accessor.HttpContext = new DefaultHttpContext { RequestServices = host.Services };
                accessor.HttpContext.Items["CompanyId"] = companyId;
            }
            // The new scope gives this job its own scoped GeocodingService and scoped
            // dependencies, separate from the request that scheduled the job.
            IServiceScope serviceScope = host.Services.CreateScope();
            
            GeocodingService geoCoding = serviceScope.ServiceProvider.GetRequiredService<GeocodingService>();

            if (geoCoding == null)
            {
                return;
            }

            if (customer != null)
            {
                await geoCoding.UpdateCustomerGeocodesAsync(customer);
            }

            if (name != null)
            {
                await geoCoding.UpdateNameGeocodesAsync(name);
            }

            if (vendor != null)
            {
                await geoCoding.UpdateVendorGeocodesAsync(vendor);
            }

            if (employee != null)
            {
                await geoCoding.UpdateEmployeeGeocodesAsync(employee);
            }
        }
    }
}
