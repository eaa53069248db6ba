/*
 * Posts the /companies/add form as a signed-in system admin and checks everything that follows:
 * the company row, its seeded database, its client app URL in configuration, and its place on a
 * legacy server. A server row numbered 4 is registered first, so the company, posted with
 * LegacyServerNumber 4, can be found on it. The company is then given server number 0 through the
 * GraphQL companyUpdate mutation and must drop off that server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services.LegacyServers;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>The add-company page /companies/add.</summary>
    public class CompanyAddPageTests : IClassFixture<CompaniesApp>
    {
        private readonly CompaniesApp app;

        public CompanyAddPageTests(CompaniesApp app) => this.app = app;

        [Fact]
        public async Task PostedFormAddsTheCompanyWithItsDatabaseAndSettingsOnItsLegacyServer()
        {
            await app.AddUserAsync("adder@example.com", new Claim("SystemAdmin", "true"));
            var client = app.CreateCookieClient();
            await CoreApp.SignInAsync(client, "adder@example.com");
            // Splits the test server connection into the host, port, user and password that the
            // form asks for.
            var server = new NpgsqlConnectionStringBuilder(CoreApp.ServerConnection);
            // The folder only needs a server.config naming server 4, matching the row's Number.
            var folder = Directory.CreateTempSubdirectory("calvatra-page-server-").FullName;
            File.WriteAllText(Path.Combine(folder, "server.config"), "<configuration><appSettings><add key=\"legacyServerNumber\" value=\"4\" /></appSettings></configuration>");
            var manager = app.Services.GetRequiredService<ServerManagerService>();
            var legacyServer = await manager.CreateAsync(new LegacyServer { Name = "page server", Number = 4, Directory = folder, Fmt = "server.fmt", Par = "server.par", Dll = "CalvaTra.Server.dll", Port = 4504, ShutdownTimeout = 1000, Startup = "Manual", Added = DateTime.Now, Updated = DateTime.Now });

            // Field names follow the page's Company.* binding, and the antiforgery token is read
            // from the same page, because the form post must carry it.
            var response = await client.PostAsync("/companies/add", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Company.PgConnection.Database"] = app.DatabaseName + "_page", ["Company.PgConnection.Server"] = server.Host,
                ["Company.PgConnection.Port"] = server.Port.ToString(), ["Company.PgConnection.UserId"] = server.Username,
                ["Company.PgConnection.Password"] = server.Password, ["Company.LegacyServerNumber"] = "4", ["Company.Number"] = "41",
                ["Company.Name"] = "Page Company", ["Company.ClientAppUrl"] = "http://127.0.0.1:5999/app", ["Company.Notes"] = "Opened in May", ["__RequestVerificationToken"] = await CoreApp.AntiforgeryTokenAsync(client, "/companies/add")
            }));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The row is found by its number, 41, polling until it is present.
            var companyId = await CoreApp.WaitForAsync(async () =>
            {
                using var db = app.Services.GetRequiredService<IDbContextFactory<ApplicationDbContext>>().CreateDbContext();
                return await db.Companies.Where(c => c.Number == 41).Select(c => c.Id).FirstOrDefaultAsync();
            }, id => id != null);
            // Waits for the seeded setup record to carry the posted name.
            Assert.Equal("Page Company", await CoreApp.WaitForAsync(() => app.SystemSetupNameAsync(companyId), name => name == "Page Company"));
            var company = await app.CompanyAsync(companyId);
            Assert.Equal(("http://127.0.0.1:5999/app", "Opened in May"), (company.ClientAppUrl, company.Notes));
            // The URL also appears in configuration under the key "ClientApp:" plus the company
            // id.
            Assert.Equal("http://127.0.0.1:5999/app", app.Services.GetRequiredService<IConfiguration>().GetConnectionString("ClientApp:" + companyId));

            // The company is found on its legacy server without a restart, and off it once renumbered.
            Assert.Equal(legacyServer.Id, manager.GetLegacyService(companyId)?.Id);
            // Sets legacyServerNumber to 0 while keeping the other values as posted.
            var renumbered = await client.PostAsJsonAsync("/graphql", new { query = "mutation($id: String) { companyUpdate(id: $id, name: \"Page Company\", shortName: \"PAGE\", initials: \"PC\", legacyServerNumber: 0, number: 41) { id } }", variables = new { id = companyId } });
            // GraphQL reports failures in an "errors" member even when the HTTP status is a
            // success, so the body is checked.
            Assert.DoesNotContain("errors", await renumbered.Content.ReadAsStringAsync());
            Assert.Null(manager.GetLegacyService(companyId));
            Directory.Delete(folder, true);
        }
    }
}
