/*
 * Supplies configuration values read from the application database. Load opens an
 * ApplicationDbContext built from the configuration given at construction, applies pending
 * migrations, and then writes a set of connection-string keys for each stored company.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using CalvaTra.Server.Core.Data.Models.Companies;

namespace CalvaTra.Server.Core.Data.AppConfiguration
{
    public class DbConfigurationProvider : ConfigurationProvider
    {
        private readonly IConfiguration configuration;

        public DbConfigurationProvider(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public override void Load()
        {
            using (var applicationDb = new ApplicationDbContext(configuration))
            {
                applicationDb.Database.Migrate();
                // Data is replaced rather than merged, so keys from an earlier load that no longer
                // match a company disappear.
                Data = new Dictionary<string, string>();

                var parentCompanies = applicationDb.Companies;

                foreach (var company in parentCompanies)
                {
                    Data[$"ConnectionStrings:{company.Id}"] = company.ConnectionString;
                    // A company with LegacyServerNumber 2 and Number 15 gets the key
                    // "ConnectionStrings:Company2-15"; if two companies share a key, the later one
                    // read overwrites it.
                    Data[$"ConnectionStrings:Company{company.LegacyServerNumber}-{company.Number}"] = company.ConnectionString;
                    Data[$"ConnectionStrings:Telerik.Reporting.{company.Id}:connectionString"] = company.ConnectionString;
                    Data[$"ConnectionStrings:Telerik.Reporting.{company.Id}:providerName"] = "Npgsql.EntityFrameworkCore.PostgreSQL";
                    // A null ClientAppUrl is stored as an empty string.
                    Data[$"ConnectionStrings:ClientApp:{company.Id}"] = company.ClientAppUrl == null ? "" : $"{company.ClientAppUrl}";
                }
            }
        }
    }
}
