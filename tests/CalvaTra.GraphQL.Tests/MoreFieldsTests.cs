/*
 * Tests that send GraphQL requests as a system administrator against the shared GraphQLApp
 * fixture, after writing seed rows straight into the fixture's company database through
 * CompanyDbFactory. They then check both the GraphQL answer and, where it matters, the stored rows
 * or files. The fixture caches its Company task, so every test in the class works in one company
 * database and sees rows left by the others. For that reason each test seeds its own ids or picks
 * its rows by a value of its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.Services;
using CalvaTra.Tests;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>Geocoding, work-order forms and pin colours, report categories, system backups and legacy-server number checks, as a system administrator.</summary>
    public class MoreFieldsTests : IClassFixture<GraphQLApp>
    {
        /// <summary>
        /// Shared by every test in the class through IClassFixture, so the company and anything
        /// written to it outlive a single test.
        /// </summary>
        private readonly GraphQLApp app;

        public MoreFieldsTests(GraphQLApp app) => this.app = app;

        /// <summary>
        /// Each call signs in a new administrator (AdminClientAsync makes a GUID-based user name)
        /// with the company in the CompanyId header. Any GraphQL error fails the test, with the
        /// whole response as the message. Only the "data" node is returned.
        /// </summary>
        private async Task<JsonNode> AdminAsync(string query, object variables = null)
        {
            var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(await app.Company), query, variables);
            Assert.True(result["errors"] == null && result["data"] != null, result.ToJsonString());
            return result["data"];
        }

        /// <summary>
        /// AddRange accepts entities of mixed types, so one call can seed related rows that are
        /// then saved together in a single SaveChangesAsync.
        /// </summary>
        private async Task AddAsync(params object[] rows)
        {
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            db.AddRange(rows);
            await db.SaveChangesAsync();
        }

        [Fact]
        public async Task CustomerIsGeocodedByTheConfiguredProvider()
        {
            // The customer points at the zip code row by ZipCodeId; both go in with one save, so
            // the reference holds when the mutation reads them.
            await AddAsync(new ZipCode { Id = "30301", City = "ATLANTA", State = "GA" },
                new Customer { Id = "GEO1", Name = "Geo", StreetAddress = "5 Peach Street", ZipCodeId = "30301" });

            var data = await AdminAsync(@"mutation { customerGeocode(customerId: ""GEO1"") { id } }");

            Assert.Equal("GEO1", (string)data["customerGeocode"]["id"]);
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            // AsNoTracking reads what the mutation stored. SingleAsync also fails if geocoding
            // left zero or more than one location for the customer. The assertion expects "5 Peach
            // Street" split into house number "5" and street "Peach Street".
            var location = await db.Locations.AsNoTracking().SingleAsync(l => l.CustomerId == "GEO1");
            Assert.Equal(("5", "Peach Street"), (location.HouseNumber, location.Street));
        }

        [Fact]
        public async Task WorkOrderFormsAreSavedAndItsPinTakesTheColourOfTheRuleItMeets()
        {
            // Both work orders get one delivery date inside the map query's range. The pin rule's
            // expression matches only work order 7 and uses the colour whose value is "#f00". So
            // one pin should come back coloured and the other with no colour.
            await AddAsync(new Customer { Id = "WOC", Name = "Work Customer" },
                new WorkOrder { Id = 7, CustomerId = "WOC", Dates = new() { new WorkOrderDate { Id = "D7", Type = "Delivery", StartDate = new DateTime(2024, 5, 2), EndDate = new DateTime(2024, 5, 2), Added = DateTime.Now } } },
                new WorkOrder { Id = 8, CustomerId = "WOC", Dates = new() { new WorkOrderDate { Id = "D8", Type = "Delivery", StartDate = new DateTime(2024, 5, 3), EndDate = new DateTime(2024, 5, 3), Added = DateTime.Now } } },
                new DispatcherPinColor { Id = "red", Name = "Red", Color = "#f00", Added = DateTime.Now },
                new DispatcherPinConfiguration { Id = "rule", Type = "work_orders", ColorId = "red", Expression = "=WorkOrder.Id == 7", Priority = 1, Added = DateTime.Now });

            var updated = await AdminAsync(@"mutation { workOrderUpdate(input: { id: 7, forms: [{ name: ""Checklist"", data: [] }] }) { id forms { name } } }");
            // The map is queried after the update in the same company, so work order 7 already
            // carries its form when its pin is built.
            var map = await AdminAsync(@"{ dispatcherMapResult(mode: ""delivery"", startDate: ""2024-05-01T00:00:00Z"", endDate: ""2024-05-31T00:00:00Z"", includeWorkOrders: true) { pinDetails { color { color } } } }");

            Assert.Equal("Checklist", (string)updated["workOrderUpdate"]["forms"][0]["name"]);
            // The null-conditional read lets the unmatched pin give null. The default string
            // ordering puts null before "#f00", which is the order of the expected array.
            var colours = map["dispatcherMapResult"].AsArray().Select(p => (string)p["pinDetails"][0]["color"]?["color"]).OrderBy(c => c).ToList();
            Assert.Equal(new string[] { null, "#f00" }, colours);
        }

        [Fact]
        public async Task ReportCategoryIsAddedAndListed()
        {
            // Only the returned id and name are used; the list is then searched for that id.
            var added = await AdminAsync(@"mutation { reportCategoryAdd(name: ""Sales"", notes: """", isCustom: false, parentPolicyId: null) { id name } }");

            // orderedReportCategories is not asserted on; because AdminAsync fails on any error,
            // asking for it checks only that it resolves.
            var list = await AdminAsync("{ reportCategories { id name } orderedReportCategories { id } }");

            Assert.Contains(list["reportCategories"].AsArray(), c => (string)c["id"] == (string)added["reportCategoryAdd"]["id"] && (string)c["name"] == "Sales");
        }

        [Fact]
        public async Task SystemBackupRunsInTheBackgroundAndIsDeletedAndLegacyServerNumbersAreValidated()
        {
            // success only says the run was accepted. The file appears later, so the test waits
            // rather than checking the directory at once.
            var run = await AdminAsync("mutation { systemBackupRun { success } }");
            Assert.True((bool)run["systemBackupRun"]["success"]);
            // The lookup is repeated until exactly one backup file with a non-zero size is found.
            // Single then relies on that count.
            var backups = await CoreApp.WaitForAsync(async () =>
            {
                // SystemBackupsService is resolved from a new scope on each attempt, and the scope
                // is disposed before the next one.
                using var scope = app.Services.CreateScope();
                return (await scope.ServiceProvider.GetRequiredService<SystemBackupsService>().FindBackupFilesAsync()).ToList();
            }, b => b.Count == 1 && b[0].Size > 0);
            var deleted = await AdminAsync("mutation($n: String) { systemBackupDelete(backupName: $n) { success } }", new { n = backups.Single().Name });
            Assert.True((bool)deleted["systemBackupDelete"]["success"]);
            // The backups directory must be empty after the delete, so this relies on no other
            // backup files being present in that path.
            Assert.Empty(Directory.GetFiles(app.BackupsPath));

            // No legacy servers are added in this fixture, so the list is empty and number 3 is
            // expected to be valid. nextNumber is asked for but not checked.
            var servers = await AdminAsync("{ legacyServers { id } legacyServerNumberValidate(number: 3) { isValid nextNumber } }");
            Assert.Empty(servers["legacyServers"].AsArray());
            Assert.True((bool)servers["legacyServerNumberValidate"]["isValid"]);
        }
    }
}
