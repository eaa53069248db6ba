using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Core.Areas.Identity;
using CalvaTra.Server.Core.Areas.Identity.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using CalvaTra.Server.Core.Mappers;
using CalvaTra.Server.Core.Services;
using Kendo.Mvc.Extensions;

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
                services.AddScoped<RentalsService>();
                services.AddScoped<RentalItemLogsService>();
                services.AddScoped<RentalSurchargesService>();
                services.AddScoped<RentalDTOMapper>();
                services.AddScoped<RentalDetailDTOMapper>();
            });
        }
    }
}
