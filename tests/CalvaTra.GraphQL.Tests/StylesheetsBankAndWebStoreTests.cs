/*
 * Tests for three features that share the GraphQLApp fixture's company. Stylesheets are handled
 * through the /api/stylesheets REST endpoints with the signed-in cookie client. A web-store user's
 * claim is checked against the sales order it creates. Bank transactions are seeded as a ledger
 * row and read back through GraphQL. Rows are written with CompanyDbFactory, and each check reads
 * back only the row its own test made.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.Server.Core.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>Report stylesheets, the web-store claim and the bank transactions query.</summary>
    public class StylesheetsBankAndWebStoreTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public StylesheetsBankAndWebStoreTests(GraphQLApp app) => this.app = app;

        [Fact]
        public async Task StylesheetIsUploadedListedAndDeleted()
        {
            // The REST endpoints use the same cookie and CompanyId header as the GraphQL requests.
            var client = await app.AdminClientAsync(await app.Company);
            var upload = new MultipartFormDataContent();
            // The file goes in the "customFiles" form field as "Blue Lines.xml". The listing is
            // expected to show it by the name without its extension.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("<StyleSheet />")), "customFiles", "Blue Lines.xml");
            (await client.PostAsync("/api/stylesheets/manage/uploadcustom", upload)).EnsureSuccessStatusCode();

            // Single also fails if the uploaded stylesheet is listed more than once.
            var listed = JsonDocument.Parse(await client.GetStringAsync("/api/stylesheets/manage")).RootElement.EnumerateArray()
                .Single(s => s.GetProperty("name").GetString() == "Blue Lines");
            Assert.True(listed.GetProperty("isCustom").GetBoolean());

            // HttpClient.DeleteAsync sends no body, so a request message is built to carry the id
            // as JSON.
            var delete = new HttpRequestMessage(HttpMethod.Delete, "/api/stylesheets/manage") { Content = JsonContent.Create(new { id = listed.GetProperty("id").GetString() }) };
            (await client.SendAsync(delete)).EnsureSuccessStatusCode();
            Assert.DoesNotContain(JsonDocument.Parse(await client.GetStringAsync("/api/stylesheets/manage")).RootElement.EnumerateArray(),
                s => s.GetProperty("name").GetString() == "Blue Lines");
        }

        [Fact]
        public async Task SalesOrderOfAWebStoreUserTakesTheStoreFromTheClaim()
        {
            // A new store id each run keeps this store apart from any other rows in the shared
            // company.
            var storeId = Guid.NewGuid();
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company))
            {
                db.WebStores.Add(new WebStore { Id = storeId, Name = "Online Shop" });
                await db.SaveChangesAsync();
            }
            var name = $"store{Guid.NewGuid():N}@example.com";
            // The user has both the SystemAdmin claim and a WebStoreId claim. The mutation input
            // names no store, so the order's WebStoreId can only come from the claim.
            await app.AddUserAsync(name, new Claim("SystemAdmin", "true"), new Claim("WebStoreId", storeId.ToString()));
            var client = await app.SignedInClientAsync(name, await app.Company);

            var added = await GraphQLApp.PostAsync(client, @"mutation { salesOrderAdd(input: { date: ""2024-04-01T00:00:00Z"", remark: ""web"", isDraft: true, lineItems: [{ description: ""Pipe"", amount: 3 }] }) { id } }");

            Assert.True(added["errors"] == null, GraphQLApp.Errors(added));
            using var check = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            // The id comes back as a string and is parsed to match the Guid key of SalesOrder.
            var orderId = Guid.Parse((string)added["data"]["salesOrderAdd"]["id"]);
            Assert.Equal(storeId, (await check.Set<SalesOrder>().AsNoTracking().SingleAsync(o => o.Id == orderId)).WebStoreId);
        }

        [Fact]
        public async Task BankTransactionsAreReadAsDebitsAndCreditsOfTheirContact()
        {
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company))
            {
                // GL account 1020 may already exist in the shared company, so it is only added
                // when missing, which avoids a duplicate key.
                if (!await db.GlAccount.AnyAsync(g => g.Id == 1020))
                    db.GlAccount.Add(new GlAccount { Id = 1020, Name = "Savings" });
                // An AP transaction of -40 for vendor V1 is expected to read back as debit 40,
                // credit 0 and contact V1.
                db.LedgerBankTransactions.Add(new LedgerBankTransaction { Ledger = 1, Id = 7001, Date = new DateTime(2024, 5, 2), VendorId = "V1", GlAccountId = 1020, Amount = -40m, LedgerType = "AP", ReferenceNumber = "CHK12" });
                await db.SaveChangesAsync();
            }
            var client = await app.AdminClientAsync(await app.Company);

            var result = await GraphQLApp.PostAsync(client, "{ bankStatementTransactions { id debit credit contactId referenceNumber } }");

            Assert.True(result["errors"] == null, GraphQLApp.Errors(result));
            // Picked by its own reference number because other bank transactions may be present.
            var transaction = result["data"]["bankStatementTransactions"].AsArray().Single(t => (string)t["referenceNumber"] == "CHK12");
            Assert.Equal((40m, 0m, "V1"), ((decimal)transaction["debit"], (decimal)transaction["credit"], (string)transaction["contactId"]));
        }
    }
}
