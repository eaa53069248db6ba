/*
 * Chooses the PostgreSQL connection for a company database and applies the shared EF Core provider
 * settings to a DbContextOptionsBuilder. The request-based Configure turns request headers into a
 * company id, looks that id up as a named connection string, and passes the result to the
 * connection-string Configure. That overload sets Npgsql with NetTopologySuite and snake_case
 * naming, and checks whether a debugger is attached to decide if SQL is logged to the console.
 */
using System;
using CalvaTra.Server.Core.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace CalvaTra.Server.Core.Services
{
    public class CompanyDbConfigurationService
    {
        private readonly IConfiguration configuration;

        public CompanyDbConfigurationService(IConfiguration configuration)
        {
            this.configuration = configuration;
        }
        
        /// <summary>
        /// Both branches register the same provider and naming. Only with a debugger attached are
        /// commands logged to the console at Debug level, with parameter values included. Detailed
        /// errors stay on in both branches.
        /// </summary>
        public void Configure(DbContextOptionsBuilder options, string connectionString)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                options
                    .UseNpgsql(connectionString, x => x.UseNetTopologySuite())
                    .UseSnakeCaseNamingConvention()
                    .LogTo(System.Console.WriteLine, Microsoft.Extensions.Logging.LogLevel.Debug)
                    .EnableSensitiveDataLogging()
                    .EnableDetailedErrors();
            }
            else
            {
                options
                    .UseNpgsql(connectionString, x => x.UseNetTopologySuite())
                    .UseSnakeCaseNamingConvention()
                    .EnableSensitiveDataLogging(false)
                    .EnableDetailedErrors();
            }
        }

        public void Configure(DbContextOptionsBuilder options, HttpContext httpContext)
        {
            string connectionString = "Server=127.0.0.1;Port=4011;Database=company1_v16;User Id=postgres;Password=YOUR_PASSWORD;";
            // With no context or no request, the fixed local connection string above is used
            // unchanged.
            if (httpContext?.Request != null)
            {
                var request = httpContext.Request;
                string companyId = null;
                // A company id from the request wins. Otherwise both legacy headers must parse as
                // integers and are joined, so LegacyServerNumber 3 and CompanyNumber 12 give
                // Company3-12.
                if (request.HasCompanyId())
                    companyId = request.GetCompanyId();
                else if (request.HasHeaderInt("LegacyServerNumber") && request.HasHeaderInt("CompanyNumber"))
                    companyId = "Company" + request.GetHeaderString("LegacyServerNumber") + "-" + request.GetHeaderString("CompanyNumber");
                if (string.IsNullOrWhiteSpace(companyId))
                {
                    throw new ApplicationException("Invalid or missing CompanyId, LegacyServerNumber, or CompanyNumber in request.");
                }

                // The id is a key in the ConnectionStrings section; an unknown key yields null and
                // the exception below.
                connectionString = configuration.GetConnectionString(companyId);
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new ApplicationException("Invalid company ID " + companyId);
                }
            }
            Configure(options, connectionString);
        }
    }
}
