/*
 * A Razor page model for adding a company. OnGet fills the form with the application database's
 * server settings. OnPostAsync turns the legacy server number from the form into that server's id,
 * passes the company fields to CompaniesService.Add together with the company seed data, and
 * redirects home with the new id in TempData.
 */
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.Areas.Companies.Pages.ManageCompany
{
    /// <summary>
    /// Adds a company: its database is made and migrated, and seeded with the standard seed data,
    /// in the background (CompaniesService.Add).
    /// </summary>
    [Authorize(Policy = "SystemAdmin")]
    public class AddModel : PageModel
    {
        private readonly CompaniesService companiesService;
        private readonly SeedDataService seedDataService;
        private readonly IDbContextFactory<ApplicationDbContext> factory;
        private readonly IConfiguration configuration;

        public AddModel(CompaniesService companiesService, SeedDataService seedDataService, IDbContextFactory<ApplicationDbContext> factory, IConfiguration configuration)
        {
            this.companiesService = companiesService;
            this.seedDataService = seedDataService;
            this.factory = factory;
            this.configuration = configuration;
        }

        /// <summary>
        /// Bound on POST only. OnGet fills it for display, and OnPostAsync reads what the form sent
        /// back.
        /// </summary>
        [BindProperty]
        public CompanyDTO Company { get; set; } = new CompanyDTO();

        public void OnGet()
        {
            // The new database goes on the application database's server by default.
            var application = new PostgresConnectionInfo(configuration.GetConnectionString("DefaultConnection"));
            // The database name is cleared so the admin must enter a new one. Other parsed
            // settings from DefaultConnection stay as defaults.
            application.Database = "";
            Company.PgConnection = application;
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // A failed validation shows the same page again with its errors, and nothing is
            // created.
            if (!ModelState.IsValid)
                return Page();

            // The page gives the legacy server's number; the service takes its id.
            using var context = factory.CreateDbContext();
            // An unknown number gives null, and the company is then added with no legacy server
            // id.
            var legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Number == Company.LegacyServerNumber);

            // Add is called without await and returns the id straight away. The database work
            // described in the class summary is not finished when the redirect happens.
            var companyId = companiesService.Add(new CompanyNames { Name = Company.Name }, seedDataService.GetCompanySeedData(),
                Company.PgConnection, legacyServer?.Id, Company.Number, Company.ClientAppUrl, Company.Notes);

            // TempData carries the id across the redirect to "/" and is cleared once it is read
            // there.
            TempData["CompanyId"] = companyId;
            return LocalRedirect("/");
        }
    }
}
