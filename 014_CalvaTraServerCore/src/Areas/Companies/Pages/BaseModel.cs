/*
 * A shared base for the company management pages, holding the services they are built with.
 * LoadFromId must run before a page renders. It stores the id for the company menu, maps the
 * company record to a CompanyDTO, and opens that company's own database to check its migrations.
 * It fills Company and HasMigrations and sets Company.HasPendingMigrations.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Areas.Companies.Pages
{
    /// <summary>
    /// The company management pages: each loads the company named by its id, which the company menu
    /// (_ManageCompanyNav) reads from ViewData["id"].
    /// </summary>
    [Authorize(Policy = "SystemAdmin")]
    public abstract class BaseModel : PageModel
    {
        protected readonly IAuthorizationService authorizationService;
        protected readonly IConfiguration configuration;
        protected readonly ILogger logger;
        /// <summary>
        /// Builds a context for a single company's database from its id, as LoadFromId uses it,
        /// rather than for the application database.
        /// </summary>
        protected readonly CompanyDbFactory dbFactory;
        protected readonly CompaniesService service;
        protected readonly CompanyDTOMapper mapper;

        protected BaseModel(IAuthorizationService authorizationService, IConfiguration configuration, ILogger logger,
            CompanyDbFactory dbFactory, CompaniesService service, CompanyDTOMapper mapper)
        {
            this.authorizationService = authorizationService;
            this.configuration = configuration;
            this.logger = logger;
            this.dbFactory = dbFactory;
            this.service = service;
            this.mapper = mapper;
        }

        public CompanyDTO Company { get; set; }

        /// <summary>
        /// Whether any migration has been applied to the company's database.
        /// </summary>
        public bool HasMigrations { get; set; }

        public async Task LoadFromId(string id)
        {
            // Set first so the company menu has the id even when a later step throws.
            ViewData["id"] = id;
            // HasPendingMigrations can only be set after this line, because it lives on the mapped
            // Company.
            Company = mapper.Map(await service.GetByIdAsync(id));
            using var context = dbFactory.CreateDbContextFromCompanyId(id);
            // Both migration checks query the company's database, so an unreachable database makes
            // this method throw. A new, empty database gives HasMigrations false.
            HasMigrations = (await context.Database.GetAppliedMigrationsAsync()).Any();
            Company.HasPendingMigrations = (await context.Database.GetPendingMigrationsAsync()).Any();
        }
    }
}
