/*
 * Drives the web application over HTTP with cookie-authenticated clients from the CoreApp fixture.
 * The first test seeds two companies and puts customers and a report into one company's database.
 * It then checks the company search grid and dropdown, switches to that company, and reads
 * company-scoped customer and report endpoints. The backup tests check that a system administrator
 * can download a system backup while a client without cookies cannot. They also check that a user
 * holding the CompanyAdmin policy in a company's database can download that company's backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>The web application's API for a signed-in system administrator.</summary>
    public class WebApiTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public WebApiTests(CoreApp app) => this.app = app;

        /// <summary>
        /// Creates a user with the SystemAdmin claim and signs in. A Redirect status is what a
        /// successful sign-in returns here, so the returned client carries the authentication
        /// cookie.
        /// </summary>
        private async Task<HttpClient> AdminClientAsync(string name)
        {
            await app.AddUserAsync(name, new Claim("SystemAdmin", "true"));
            var client = app.CreateCookieClient();
            Assert.Equal(HttpStatusCode.Redirect, (await CoreApp.SignInAsync(client, name)).StatusCode);
            return client;
        }

        [Fact]
        public async Task AdminSearchesSwitchesCompaniesAndReadsTheirCustomersAndReports()
        {
            var first = await app.AddCompanyAsync(21, "Acme Main");
            await app.AddCompanyAsync(22, "Other Works");
            // The data goes only into the first company's database, which the customer and report
            // calls read after the switch.
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(first))
            {
                db.AddRange(new Customer { Id = "C1", Name = "Able Baker" }, new Customer { Id = "C2", Name = "Charlie" },
                    new PrintChannel { Id = 1, Name = "Screen" },
                    new Report { Id = "R1", Name = "Aging", CramId = "4-50", PrintChannelId = 1, Added = DateTime.Now });
                await db.SaveChangesAsync();
            }
            var client = await AdminClientAsync("webadmin@example.com");

                        // DataTables-style paging query: page 2 request, rows 0–9, search "acme",
                        // sorted ascending by the name column. recordsTotal is the unfiltered
                        // count (both companies), while records holds only the one matching name.
                        var grid = JObject.Parse(await client.GetStringAsync("/api/companies/search?draw=2&start=0&length=10&search[value]=acme&order[0][column]=0&order[0][dir]=asc&columns[0][data]=name"));
            Assert.Equal(2, (int)grid["recordsTotal"]);
            Assert.Equal("Acme Main", (string)((JArray)grid["records"]).Single()["name"]);
            // Made from the model, not the migrations: all of them are pending.
            Assert.True((bool)grid["records"][0]["hasPendingMigrations"]);
            // "other" matches only "Other Works".
            var select = JArray.Parse(await client.GetStringAsync("/api/companies/dropdownSearch/other"));
            Assert.Single(select);
            Assert.Equal(2, JArray.Parse(await client.GetStringAsync("/api/companies/reports/manage/companies")).Count);

            // After the switch, the company-scoped endpoints below read from the first company's
            // database.
            var switched = await client.GetAsync("/api/companies/switchToCompany/" + first);
            Assert.True(switched.IsSuccessStatusCode, switched.StatusCode.ToString());

            // The company now comes from the cookie the switch set.
            Assert.Equal("webadmin@example.com", (string)JObject.Parse(await client.GetStringAsync("/client/user"))["userName"]);
            // "baker" matches "Able Baker" but not "Charlie", so the single result is C1.
            var found = JArray.Parse(await client.GetStringAsync("/api/customers/dropdownSearch/baker"));
            Assert.Equal("C1", (string)found.Single()["id"]);
            Assert.Equal(2, JArray.Parse(await client.GetStringAsync("/api/customers")).Count);
            // An id not seeded in the company database gives 404 rather than an empty body.
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/customers/C9")).StatusCode);
            // Returns the one seeded report, "Aging".
            var buttons = JArray.Parse(await client.GetStringAsync("/api/companies/reports/dashboard/list"));
            Assert.Equal("Aging", (string)buttons.Single()["name"]);
        }

        [Fact]
        public async Task SystemBackupIsDownloadedByAnAdministratorOnly()
        {
            string backupName;
            using (var scope = app.Services.CreateScope())
            {
                var backups = scope.ServiceProvider.GetRequiredService<SystemBackupsService>();
                await backups.RunBackupNowAsync();
                // First() still passes when the service lists several backup files.
                backupName = (await backups.FindBackupFilesAsync()).First().Name;
            }
            var client = await AdminClientAsync("backupadmin@example.com");

            // The backup name is escaped so any reserved characters survive in the query string.
            var response = await client.GetAsync("/api/backups/download?backupName=" + Uri.EscapeDataString(backupName));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.NotEmpty(await response.Content.ReadAsByteArrayAsync());
            // A fresh client has no cookie, and with auto-redirect off a redirect to sign-in shows
            // up as a non-OK status instead of being followed.
            Assert.NotEqual(HttpStatusCode.OK, (await app.CreateClient(new Microsoft.AspNetCore.Mvc.Testing.WebApplicationFactoryClientOptions { AllowAutoRedirect = false })
                .GetAsync("/api/backups/download?backupName=" + Uri.EscapeDataString(backupName))).StatusCode);
            Assert.NotEqual(HttpStatusCode.OK, (await client.GetAsync("/api/forbidden")).StatusCode);
        }

        [Fact]
        public async Task CompanyBackupIsDownloadedByTheCompanysAdministrator()
        {
            var companyId = await app.AddCompanyAsync(23, "Backed Works");
            // The file is written into whatever folder the company backups service resolves for
            // this company id, which is the folder the download endpoint is expected to read.
            using (var scope = app.Services.CreateScope())
                await File.WriteAllTextAsync(Path.Combine(await scope.ServiceProvider.GetRequiredService<CompanyBackupsService>().GetBackupsPathAsync(companyId), "company.pgsql"), "SELECT 1;");
            var user = await app.AddUserAsync("companybackups@example.com");
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
            {
                // The CompanyAdmin policy is stored in the company's own database, not with the
                // user account.
                db.Add(new UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = user.Id, Policies = new[] { "CompanyAdmin" }, Added = DateTime.Now });
                await db.SaveChangesAsync();
            }
            // Clears cached policies so the authorization row just added is seen by the requests
            // below.
            app.Services.GetRequiredService<UserAuthorizationPoliciesCache>().InvalidateCache();
            var client = app.CreateCookieClient();
            Assert.Equal(HttpStatusCode.Redirect, (await CoreApp.SignInAsync(client, "companybackups@example.com")).StatusCode);

            // companyId selects the company's backup folder, and the body must match the nine
            // characters written above.
            var response = await client.GetAsync($"/api/backups/download?backupName=company.pgsql&companyId={companyId}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("SELECT 1;", await response.Content.ReadAsStringAsync());
        }
    }
}
