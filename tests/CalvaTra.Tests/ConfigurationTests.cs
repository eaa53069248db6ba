/*
 * Checks that a company row added to the application database reaches IConfiguration only after a
 * reload, and under which keys.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class ConfigurationTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public ConfigurationTests(CoreApp app) => this.app = app;

        [Fact]
        public async Task CompanyConnectionStringBecomesConfigurationAfterReload()
        {
            var configuration = app.Services.GetRequiredService<IConfiguration>();
            var connection = CoreApp.ConnectionStringFor("some_company");
            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // LegacyServerNumber 2 and Number 7 make up the second key checked below.
                db.Companies.Add(new Company { Id = "c-7", Name = "Seven", Number = 7, LegacyServerNumber = 2, ConnectionString = connection, ClientAppUrl = null, Added = DateTime.Now });
                await db.SaveChangesAsync();
            }
            // The row is saved, but configuration has not been reloaded yet.
            Assert.Null(configuration.GetConnectionString("c-7"));

            app.ReloadConfiguration();

            Assert.Equal(connection, configuration.GetConnectionString("c-7"));
            // The same connection string is also keyed by server and company numbers: server 2
            // with company 7 gives "Company2-7".
            Assert.Equal(connection, configuration.GetConnectionString("Company2-7"));
            // A null ClientAppUrl comes through as an empty string.
            Assert.Equal("", configuration.GetConnectionString("ClientApp:c-7"));
        }
    }
}
