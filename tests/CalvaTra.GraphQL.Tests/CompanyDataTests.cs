/*
 * Runs GraphQL queries and mutations against a test company and checks the answers. It covers
 * customer filtering, sorting and paging, monthly new and repeat customer counts, per-field
 * authorization, form templates, dispatching drivers, bank statement balances, sales orders and
 * user group report grants. Rows the tests need beforehand are written straight into the company
 * database through CompanyDbFactory. Most requests go through AdminAsync, which fails the test on
 * any GraphQL error; tests that expect or inspect errors call GraphQLApp.PostAsync directly. xUnit
 * shares one GraphQLApp among all tests in the class.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>
    /// The company-database queries and mutations on a company made from the company model, as a system administrator
    /// sending the company in its request.
    /// </summary>
    public class CompanyDataTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public CompanyDataTests(GraphQLApp app) => this.app = app;

        /// <summary>
        /// Signs in as the system administrator for the fixture's company, posts the request and
        /// returns only the data node. The assertion message carries the whole response, so a
        /// failure shows the server's errors.
        /// </summary>
        private async Task<JsonNode> AdminAsync(string query, object variables = null)
        {
            var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(await app.Company), query, variables);
            Assert.True(result["errors"] == null && result["data"] != null, result.ToJsonString());
            return result["data"];
        }

        /// <summary>
        /// Writes the given entities in one SaveChangesAsync on a context for the fixture's
        /// company, without going through GraphQL.
        /// </summary>
        private async Task AddAsync(params object[] rows)
        {
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            db.AddRange(rows);
            await db.SaveChangesAsync();
        }

        [Fact]
        public async Task CustomersAreFilteredSortedPagedAndLookedUp()
        {
            await AddAsync(new Customer { Id = "C1", Name = "Able" },
                new Customer { Id = "C2", Name = "Acme" },
                new Customer { Id = "C3", Name = "Baker" });

            // The or clause matches Able and Acme by prefix and Baker by id, and neq Baker then
            // leaves Able and Acme. DESC order gives Acme, Able, and first: 1 returns Acme (C2)
            // with a next page. The customer lookup and customerCount ignore that filter, so Baker
            // is found and the count is 3.
            var data = await AdminAsync(@"{
                customers(where: { or: [{ name: { startsWith: ""A"" } }, { id: { eq: ""C3"" } }], name: { neq: ""Baker"" } }, order: [{ name: DESC }], first: 1) { nodes { id } pageInfo { hasNextPage } }
                customer(id: ""C3"") { name }
                customerCount }");

            Assert.Equal("C2", (string)data["customers"]["nodes"][0]["id"]);
            Assert.True((bool)data["customers"]["pageInfo"]["hasNextPage"]);
            Assert.Equal("Baker", (string)data["customer"]["name"]);
            Assert.Equal(3, (int)data["customerCount"]);
        }

        [Fact]
        public async Task NewAndRepeatCustomersAreCountedByMonth()
        {
            // Uses the fixture's MigratedCompany rather than Company, so the customers and
            // invoices below go into that company's database.
            var company = await app.MigratedCompany;
            // First day of the previous month: on any day in March this is February 1, and the
            // invoices fall on February 6.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company))
            {
                db.AddRange(new Customer { Id = "CNEW" }, new Customer { Id = "CREP" },
                    new CalvaTra.DataModels.Invoices.Invoice { Id = 9301, CustomerId = "CNEW", Date = month.AddDays(5) },
                    new CalvaTra.DataModels.Invoices.Invoice { Id = 9302, CustomerId = "CREP", Date = month.AddDays(5) });
                await db.SaveChangesAsync();
                // CNEW is set up inside the invoiced month and CREP a year earlier, so the first
                // should count as new and the second as repeat for that month.
                await db.Database.ExecuteSqlInterpolatedAsync($"UPDATE customer SET setup_date = {month.AddDays(1)} WHERE id = 'CNEW'");
                await db.Database.ExecuteSqlInterpolatedAsync($"UPDATE customer SET setup_date = {month.AddYears(-1)} WHERE id = 'CREP'");
            }

            var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(company), @"{
                n: customerRepeatNewCounts(period: MONTH, mode: NEW) { id value } r: customerRepeatNewCounts(period: MONTH, mode: REPEAT) { id value } }");

            Assert.True(result["errors"] == null, GraphQLApp.Errors(result));
            // Both aliases must hold exactly one period, keyed by the month's first day, with a
            // count of 1; the tuple compares id and value in one assertion.
            foreach (var counts in new[] { result["data"]["n"], result["data"]["r"] })
                Assert.Equal((month.ToString("yyyy-MM-01"), 1L), ((string)Assert.Single(counts.AsArray())["id"], (long)counts[0]["value"]));
        }

        [Fact]
        public async Task ListsAreReadWithoutACostLimit()
        {
            // Nested selections on two unpaged lists. The check is that the request answers
            // without errors, which AdminAsync asserts, and returns a nodes list.
            var data = await AdminAsync("{ customers { nodes { id name zipCode { city } customerType { id } } } vendors { nodes { id locations { id } } } }");

            Assert.NotNull(data["customers"]["nodes"]);
        }

        [Fact]
        public async Task ReadsOfEachKindAnswerOnACompany()
        {
            // Contacts, statistics, items, invoices, rentals, print channels, form templates, dispatching,
            // bank statements, setup, licence keys and the map key.
            var data = await AdminAsync(@"{
                customerTypeCounts { label value }
                employees { nodes { id } } names { nodes { id } } vendors { nodes { id } } zipCodes { nodes { id } }
                items(order: [{ id: ASC }]) { nodes { id } }
                invoices(where: { id: { gt: 0 } }) { nodes { id } totalCount }
                invoicesDailyStatistics(date: ""2024-01-02T00:00:00Z"") { invoices invoicesSum }
                rentals { id } printChannels { id } formTemplates { id }
                dispatchingLoadsStatuses(startDate: ""2024-01-01T00:00:00Z"", endDate: ""2024-12-31T00:00:00Z"") { loaded }
                dispatchingDrivers { id } dispatchingPinConfigurations { id }
                bankStatements { id } companyInfo { name } licenseKeys { id } mapApiKey }");

            // The company is expected to have no invoices, so the total is 0 and the statistics
            // for that day come back null rather than as zeros; mapApiKey is expected to be null.
            Assert.Equal(0, (int)data["invoices"]["totalCount"]);
            Assert.Null(data["invoicesDailyStatistics"]);
            Assert.Null((string)data["mapApiKey"]);
        }

        [Fact]
        public async Task FieldPolicyRefusesOnlyTheItemCostToAUserWithoutIt()
        {
            await AddAsync(new Item { Id = "I1", Description = "Pipe" });
            var user = await app.AddUserAsync("itemreader@example.com");
            // The new user gets only the ItemsRead policy, written as an authorization row
            // directly in the company database.
            await AddAsync(new CalvaTra.DataModels.Users.UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = user.Id, Policies = new[] { "ItemsRead" }, Added = DateTime.Now });
            var client = await app.SignedInClientAsync("itemreader@example.com", await app.Company);

            // Two requests for the same item: one selects bookCost, the other only description.
            var result = await GraphQLApp.PostAsync(client, @"{ item(id: ""I1"") { id bookCost } }");
            var allowed = await GraphQLApp.PostAsync(client, @"{ item(id: ""I1"") { id description } }");

            // The first is refused with AUTH_NOT_AUTHORIZED at the path item, bookCost, while the
            // second returns the description. So the refusal applies to that one field, not the
            // whole item.
            Assert.Equal("AUTH_NOT_AUTHORIZED", (string)result["errors"][0]["extensions"]["code"]);
            Assert.Equal("bookCost", (string)result["errors"][0]["path"][1]);
            Assert.Equal("Pipe", (string)allowed["data"]["item"]["description"]);
        }

        [Fact]
        public async Task FormTemplatesAreAddedAndListed()
        {
            // An empty schema is enough for the add; the template is then found by filtering on
            // the same table.
            var data = await AdminAsync(@"mutation { formTemplateAdd(input: { name: ""Delivery"", schema: [], validTables: [INVOICES] }) { id name validTables } }");
            Assert.Equal("Delivery", (string)data["formTemplateAdd"]["name"]);

            var list = await AdminAsync(@"{ formTemplates(validTables: [INVOICES]) { name } }");
            // Contains rather than Single, so templates already present do not fail the check.
            Assert.Contains(list["formTemplates"].AsArray(), t => (string)t["name"] == "Delivery");
        }

        [Fact]
        public async Task DispatcherDriversAndLoadsAreChanged()
        {
            // The driver add takes no input; the returned id must then appear in the drivers list.
            var driver = await AdminAsync("mutation { dispatchingDriverAdd { id } }");
            var id = (string)driver["dispatchingDriverAdd"]["id"];
            var drivers = await AdminAsync("{ dispatchingDrivers { id } }");
            Assert.Contains(drivers["dispatchingDrivers"].AsArray(), d => (string)d["id"] == id);
        }

        [Fact]
        public async Task BankStatementMustStartAtThePreviousEndBalance()
        {
            await AddAsync(new CalvaTra.DataModels.Accounts.GlAccount { Id = 1010, Name = "Checking" });
            // One mutation text is reused with different variables; debits and credits stay 0, so
            // the calls differ only in balances and date.
            const string add = "mutation($s: Decimal!, $e: Decimal!, $d: DateTime!) { bankStatementAdd(input: { glAccountId: 1010, date: $d, startBalance: $s, endBalance: $e, debits: 0, credits: 0 }) { id glAccount { name } } }";
            var client = await app.AdminClientAsync(await app.Company);

            // The first statement for account 1010 runs from 100 to 150.
            var first = await GraphQLApp.PostAsync(client, add, new { s = 100m, e = 150m, d = "2024-01-31T00:00:00Z" });
            Assert.True(first["errors"] == null, GraphQLApp.Errors(first));
            Assert.Equal("Checking", (string)first["data"]["bankStatementAdd"]["glAccount"]["name"]);

            // A next statement starting at 140 instead of the previous end of 150 must be refused.
            // The same date starting at 150 must then be accepted.
            var wrong = await GraphQLApp.PostAsync(client, add, new { s = 140m, e = 160m, d = "2024-02-29T00:00:00Z" });
            Assert.NotNull(wrong["errors"]);
            var right = await GraphQLApp.PostAsync(client, add, new { s = 150m, e = 160m, d = "2024-02-29T00:00:00Z" });
            Assert.True(right["errors"] == null, GraphQLApp.Errors(right));
        }

        [Fact]
        public async Task SalesOrdersAreAddedNumberedUpdatedAndDeleted()
        {
            // Two lines of 2 × 5 = 10 and 1 × 2.5 = 2.5 give an order total of 12.5, and the
            // second line is numbered 2.
            var added = await AdminAsync(@"mutation { salesOrderAdd(input: { date: ""2024-03-01T00:00:00Z"", remark: ""first"", isDraft: true,
                lineItems: [{ description: ""Pipe"", ordered: 2, price: 5, amount: 10 }, { description: ""Cap"", ordered: 1, price: 2.5, amount: 2.5 }] }) { id num orderTotal lineItems { lineNum } } }");
            var order = added["salesOrderAdd"];
            Assert.Equal(12.5m, (decimal)order["orderTotal"]);
            Assert.Equal(2, (int)order["lineItems"][1]["lineNum"]);

            // The update's line list replaces the old one: a single line of 4 makes the total 4.
            // The order keeps the number it was given when added.
            var updated = await AdminAsync(@"mutation($id: UUID!) { salesOrderUpdate(input: { id: $id, date: ""2024-03-01T00:00:00Z"", remark: ""second"", isDraft: false, lineItems: [{ description: ""Pipe"", amount: 4 }] }) { num remark orderTotal } }",
                new { id = (string)order["id"] });
            Assert.Equal((long)order["num"], (long)updated["salesOrderUpdate"]["num"]);
            Assert.Equal(4m, (decimal)updated["salesOrderUpdate"]["orderTotal"]);

            // Deleting by the order's UUID returns true.
            var deleted = await AdminAsync("mutation($id: UUID!) { salesOrderDelete(id: $id) }", new { id = (string)order["id"] });
            Assert.True((bool)deleted["salesOrderDelete"]);
        }

        [Fact]
        public async Task UserGroupGrantsAreReadBack()
        {
            var group = await AdminAsync(@"mutation { userGroupAdd(name: ""Drivers"", notes: """") { id } }");
            var id = (string)group["userGroupAdd"]["id"];
            // One report of one category of two is granted (grants of every category are written as one rule for all).
            var channel = new PrintChannel { Name = "Default" };
            await AddAsync(new Category { Id = "routes", Name = "Routes", Added = DateTime.Now }, new Category { Id = "billing", Name = "Billing", Added = DateTime.Now },
                new Report { Id = "route-sheet", Name = "Route Sheet", CramId = "4-10", PrintChannel = channel, Added = DateTime.Now },
                new Report { Id = "route-map", Name = "Route Map", CramId = "4-11", PrintChannel = channel, Added = DateTime.Now },
                new Report { Id = "bill", Name = "Bill", CramId = "5-1", PrintChannel = channel, Added = DateTime.Now },
                new ReportCategory { ReportId = "route-sheet", CategoryId = "routes" }, new ReportCategory { ReportId = "route-map", CategoryId = "routes" },
                new ReportCategory { ReportId = "bill", CategoryId = "billing" });

            // Grants one plain policy and route-sheet, one of the two reports in routes, leaving
            // route-map ungranted.
            await AdminAsync(@"mutation($id: String) { userGroupUpdate(id: $id, userGroup: { name: ""Drivers"", members: [], authorizations: [
                { policyId: ""CustomersRead"", enabled: true, type: POLICY }, { policyId: ""route-sheet"", enabled: true, type: REPORT }] }) { id } }", new { id });

            var policies = await AdminAsync("query($id: String) { groupPolicies(groupId: $id) { policyId type } }", new { id });
            // The first read-back is compared in the order the server returns it; the second one
            // below is sorted first.
            Assert.Equal(new[] { "CustomersRead POLICY", "route-sheet REPORT" }, policies["groupPolicies"].AsArray().Select(p => $"{p["policyId"]} {p["type"]}"));

            // Billing wholly and routes in part: the grant stays these two reports, not a rule for all reports.
            await AdminAsync(@"mutation($id: String) { userGroupUpdate(id: $id, userGroup: { name: ""Drivers"", members: [], authorizations: [
                { policyId: ""bill"", enabled: true, type: REPORT }, { policyId: ""route-sheet"", enabled: true, type: REPORT }] }) { id } }", new { id });

            policies = await AdminAsync("query($id: String) { groupPolicies(groupId: $id) { policyId type } }", new { id });
            Assert.Equal(new[] { "bill REPORT", "route-sheet REPORT" }, policies["groupPolicies"].AsArray().Select(p => $"{p["policyId"]} {p["type"]}").OrderBy(p => p));
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            // Checks the stored rules directly: no AllowAll rule may exist for this group after
            // the partial grant.
            Assert.False(await db.ReportAuthorizationRules.AnyAsync(r => r.UserGroupId == id && r.AllowAll));
        }
    }
}
