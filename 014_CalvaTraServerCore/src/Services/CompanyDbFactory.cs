/*
 * Builds CompanyDbContext instances for the company database chosen by the current HTTP request,
 * by an explicit connection string, or by a company id. Every path hands provider setup to
 * CompanyDbConfigurationService and passes the longTimeout flag straight to the context
 * constructor. The request path reads the company from headers through the shared
 * IHttpContextAccessor. The other two paths need no request.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Server.Core.Services
{
    public class CompanyDbFactory : IDbContextFactory<CompanyDbContext>
    {
        private readonly IConfiguration appConfig;
        private readonly CompanyDbConfigurationService contextConfigService;
        private readonly IHttpContextAccessor httpContextAccessor;

        public CompanyDbFactory(IServiceProvider provider)
        {
            appConfig = provider.GetRequiredService<IConfiguration>();
            contextConfigService = provider.GetRequiredService<CompanyDbConfigurationService>();
            httpContextAccessor = provider.GetRequiredService<IHttpContextAccessor>();
        }
        
        /// <summary>
        /// Throws before building options when there is no request. Otherwise the configuration
        /// service would fall back to its fixed connection string instead of the caller's company.
        /// </summary>
        public CompanyDbContext CreateDbContext(bool longTimeout = false)
        {
            if (httpContextAccessor.HttpContext == null)
            {
                throw new ArgumentException("This CompanyDbContext factory can only be used from within the context of an HTTP request.");
            }
            
            DbContextOptionsBuilder<CompanyDbContext> optionsBuilder = new DbContextOptionsBuilder<CompanyDbContext>();
            contextConfigService.Configure(optionsBuilder, httpContextAccessor.HttpContext);
            return new CompanyDbContext(optionsBuilder.Options, longTimeout);
        }
        
        /// <summary>
        /// Implements IDbContextFactory, so contexts created through the interface always use the
        /// normal timeout.
        /// </summary>
        public CompanyDbContext CreateDbContext()
        {
            return CreateDbContext(false);
        }

        public CompanyDbContext CreateDbContext(string connectionString, bool longTimeout = false)
        {
            var optionsBuilder = new DbContextOptionsBuilder<CompanyDbContext>();
            contextConfigService.Configure(optionsBuilder, connectionString);
            return new CompanyDbContext(optionsBuilder.Options, longTimeout);
        }

        /// <summary>
        /// Resolves the id through the ConnectionStrings section, as the request path does, and
        /// throws when no entry exists.
        /// </summary>
        public CompanyDbContext CreateDbContextFromCompanyId(string companyId, bool longTimeout = false)
        {
            string connectionString = appConfig.GetConnectionString(companyId);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ApplicationException("Invalid company ID " + companyId);
            }

            return CreateDbContext(connectionString, longTimeout);
        }
    }
}
