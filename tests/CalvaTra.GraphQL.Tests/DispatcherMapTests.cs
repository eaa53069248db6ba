using System;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>
    /// The dispatcher map, on a company of its own (its rows would change the other tests' counts).
    /// </summary>
    public class DispatcherMapTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public DispatcherMapTests(GraphQLApp app) => this.app = app;

        private async Task<System.Text.Json.Nodes.JsonNode> AdminAsync(string query)
        {
            var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(await app.Company), query);
            Assert.True(result["errors"] == null && result["data"] != null, result.ToJsonString());
            return result["data"];
        }

        [Fact]
        public async Task DispatcherMapShowsInvoicesWhenOnlyRentalsHavePinRules()
        {
            var shipment = new CalvaTra.DataModels.Dispatching.Shipment { Id = "SH-MAP", Date = new DateTime(2024, 5, 6), Added = DateTime.Now };
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company))
            {
                db.AddRange(new Customer { Id = "C-MAP", Name = "Map Customer" },
                new CalvaTra.DataModels.Invoices.Invoice
                {
                    Id = 9101, CustomerId = "C-MAP",
                    Dates = new() { new CalvaTra.DataModels.InvoiceDate { Id = "D-MAP", Type = "Delivery", StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 6), Added = DateTime.Now } },
                    Shipments = new() { new CalvaTra.DataModels.Dispatching.InvoiceShipment { Id = "IS-MAP", Shipment = shipment, Added = DateTime.Now } }
                });
                await db.SaveChangesAsync();
            }
            await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: false) { id } }");

            var data = await AdminAsync(@"{ dispatcherMapResult(mode: ""both"", startDate: ""2024-05-01T00:00:00"", endDate: ""2024-05-31T00:00:00"", includeInvoices: true) { latitude pinDetails { opacity } } }");

            Assert.Single(data["dispatcherMapResult"].AsArray());
        }

        [Fact]
        public async Task ACompanyWideRuleHasNoUserAndAnOwnRuleHasTheUsers()
        {
            var companyWide = await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: true) { userId } }");
            var own = await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: false) { userId } }");

            Assert.Null(companyWide["dispatchingPinConfigurationAdd"]["userId"]);
            Assert.NotNull(own["dispatchingPinConfigurationAdd"]["userId"]);
        }
    }
}
