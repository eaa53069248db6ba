/*
 * Registers the reporting area's services when the web host is built. It first makes sure a report
 * cache folder exists beside the application binaries. It then adds scoped repositories, mappers
 * and services, plus a Telerik report service configuration that caches rendered documents in that
 * folder. That configuration resolves reports by type name first and falls back to the custom
 * resolver for ids that are not types.
 */
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using Telerik.Reporting.Cache.File;
using Telerik.Reporting.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;

[assembly: HostingStartup(typeof(CalvaTra.Server.Core.Areas.Reports.ReportsHostingStartup))]
namespace CalvaTra.Server.Core.Areas.Reports
{
    public class ReportsHostingStartup : IHostingStartup
    {
        /// <summary>
        /// Computed on each access from the app's base directory, so the creation check and
        /// FileStorage point to the same folder.
        /// </summary>
        private string reportCacheDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "report-cache");

        public void Configure(IWebHostBuilder builder)
        {
            if (!Directory.Exists(reportCacheDirectory))
            {
                Directory.CreateDirectory(reportCacheDirectory);
            }


            builder.ConfigureServices((context, services) =>
            {



                services.AddScoped<SOLMERENReportResolver>();
                services.AddScoped<ReportsService>();
                services.AddScoped<CategoriesService>();
                services.AddScoped<StylesheetsService>();
                services.AddScoped<ReportsRepository>();
                services.AddScoped<ReportLogsRepository>();
                services.AddScoped<CategoriesRepository>();
                services.AddScoped<StylesheetsRepository>();
                services.AddScoped<ReportListItemMapper>();
                services.AddScoped<CategoryListItemMapper>();
                services.AddScoped<StylesheetListItemMapper>();
                services.AddScoped<CompanyListItemMapper>();
                services.AddScoped<StylesheetEditMapper>();
                // Built per scope because the fallback resolver is scoped and its constructor
                // reads the current request's company, so each request's configuration uses that
                // company's connection settings.
                services.AddScoped<IReportServiceConfiguration>(s =>
                    new ReportServiceConfiguration
                    {
                        ReportingEngineConfiguration = s.GetRequiredService<IConfiguration>(),
                        HostAppId = "SOLMERENServer.Core",
                        Storage = new FileStorage(reportCacheDirectory),
                        ReportSourceResolver = new TypeReportSourceResolver()
                                                    .AddFallbackResolver(s.GetRequiredService<SOLMERENReportResolver>())
                    });
            });
        }
    }
}
