/*
 * Registers the rentals area's services with the web host's dependency injection container, and
 * the assembly-level HostingStartup attribute points the host at this class so the registration
 * runs at startup. The email sender is transient, so each request for it gets a new instance. The
 * rental services, mappers and repositories are scoped, so within one request they share one
 * instance each.
 */
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Core.Areas.Identity;
using CalvaTra.Server.Core.Areas.Identity.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using CalvaTra.Server.Core.Services;
using Kendo.Mvc.Extensions;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Rentals;

[assembly: HostingStartup(typeof(CalvaTra.Server.Core.Areas.Rentals.RentalsHostingStartup))]
namespace CalvaTra.Server.Core.Areas.Rentals
{
    public class RentalsHostingStartup : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) => 
            {
                services.AddTransient<IAccountEmailSender, AccountEmailSender>();
                services.AddKendo();
                // Being scoped lets services resolved in the same request, such as
                // RentalItemLogsService and the RentalsService it takes, get the same repository
                // and context instances.
                services.AddScoped<RentalsService>();
                services.AddScoped<RentalItemLogsService>();
                services.AddScoped<RentalSurchargesService>();
                services.AddScoped<RentalDTOMapper>();
                services.AddScoped<RentalDetailDTOMapper>();
                services.AddScoped<RentalItemLogEditMapper>();
                services.AddScoped<TaskViewListItemMapper>();
                services.AddScoped<RentalsRepository>();
                services.AddScoped<RentalItemsRepository>();
                services.AddScoped<RentalContractsRepository>();
                services.AddScoped<RentalItemLogsRepository>();
                services.AddScoped<RentalSurchargesRepository>();
            });
        }
    }
}
