/*
 * Exercises the dispatcher's GraphQL fields as the admin: the map and its pin rules, pin ordering,
 * the stops of a load's route, the order search, and assigning orders to loads and removing them.
 * Tests seed rows straight into a company database through CompanyDbFactory. They then call
 * queries and mutations through AdminAsync and check the reply, or read the tables back with a
 * context. The map, pin and route tests use app.Company, while the search and load tests use
 * app.MigratedCompany. Because the class fixture is shared, each test uses ids of its own (9101,
 * 9201 to 9205, its own load ids), and rows from earlier tests stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>
    /// The dispatcher (map, pins, search, loads), on companies of its own (its rows would change the other tests' counts).
    /// </summary>
    public class DispatcherMapTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public DispatcherMapTests(GraphQLApp app) => this.app = app;

        /// <summary>
        /// Posts as the admin to the given company, or to app.Company when none is given. It fails
        /// the test with the whole reply when errors is present or data is missing, and returns
        /// only the data node.
        /// </summary>
        private async Task<System.Text.Json.Nodes.JsonNode> AdminAsync(string query, object variables = null, string company = null)
        {
            var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(company ?? await app.Company), query, variables);
            Assert.True(result["errors"] == null && result["data"] != null, result.ToJsonString());
            return result["data"];
        }

        [Fact]
        public async Task DispatcherMapShowsInvoicesWhenOnlyRentalsHavePinRules()
        {
            var shipment = new CalvaTra.DataModels.Dispatching.Shipment { Id = "SH-MAP", Date = new DateTime(2024, 5, 6), Added = DateTime.Now };
            // Seeds rows directly, without GraphQL, through a context opened on the fixture's
            // company.
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company))
            {
                // The customer's location was saved without coordinates (as the geocoder saves one it cannot place).
                db.AddRange(new Customer { Id = "C-MAP", Name = "Map Customer", Locations = new() { new Location { Id = "LOC-MAP", Coordinates = null, Added = DateTime.Now } } },
                new CalvaTra.DataModels.Invoices.Invoice
                {
                    Id = 9101, CustomerId = "C-MAP",
                    Dates = new() { new CalvaTra.DataModels.InvoiceDate { Id = "D-MAP", Type = "Delivery", StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 6), Added = DateTime.Now } },
                    Shipments = new() { new CalvaTra.DataModels.Dispatching.InvoiceShipment { Id = "IS-MAP", Shipment = shipment, Added = DateTime.Now } }
                });
                // The invoice has a delivery dates row on 6 May 2024, inside the May range queried
                // below, and a shipment.
                await db.SaveChangesAsync();
            }
            // Adds one pin configuration for the admin's own use (companyWide false) before the
            // map is read.
            await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: false) { id } }");

            var data = await AdminAsync(@"{ dispatcherMapResult(mode: ""both"", startDate: ""2024-05-01T00:00:00"", endDate: ""2024-05-31T00:00:00"", includeInvoices: true) { latitude pinDetails { opacity } } }");

            // The invoice is the single result. Its customer location without coordinates yields
            // latitude 0 rather than a missing entry or an error.
            Assert.Equal(0, (double)Assert.Single(data["dispatcherMapResult"].AsArray())["latitude"]);
        }

        [Fact]
        public async Task ACompanyWideRuleHasNoUserAndAnOwnRuleHasTheUsers()
        {
            // companyWide true must leave userId null, while false must fill it in.
            var companyWide = await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: true) { userId } }");
            var own = await AdminAsync("mutation { dispatchingPinConfigurationAdd(companyWide: false) { userId } }");

            Assert.Null(companyWide["dispatchingPinConfigurationAdd"]["userId"]);
            Assert.NotNull(own["dispatchingPinConfigurationAdd"]["userId"]);
        }

        [Fact]
        public async Task PinItemMovedToTheTopBecomesFirstAndTheOthersKeepTheirOrder()
        {
            foreach (var kind in new[] { "Icon", "Color", "Configuration" })
            {
                // Three company-wide items of each kind, so there is a first, a middle and a last
                // to reorder.
                for (int i = 0; i < 3; i++)
                    await AdminAsync($"mutation {{ dispatchingPin{kind}Add(companyWide: true) {{ id }} }}");
                // Reads every item of the kind as (id, priority) pairs sorted by priority. Items
                // left by other tests in this company are included, and the expectation allows for
                // them because it is built from the same list.
                async Task<List<(string, int)>> PinsAsync() => (await AdminAsync($"{{ dispatchingPin{kind}s {{ id priority }} }}"))[$"dispatchingPin{kind}s"].AsArray()
                    .Select(p => ((string)p["id"], (int)p["priority"])).OrderBy(p => p.Item2).ToList();
                var before = (await PinsAsync()).Select(p => p.Item1).ToList();

                // Moves the last item, the one with the highest priority number, to order 0, the
                // top.
                await AdminAsync($@"mutation {{ dispatchingPin{kind}OrderUpdate(id: ""{before[^1]}"", order: 0) {{ success }} }}");

                // For before = [a, b, c], Prepend gives [c, a, b, c] and Distinct keeps the first
                // c. The expected list is therefore [(c, 1), (a, 2), (b, 3)]: priorities restart
                // at 1 with no gaps.
                var expected = before.Prepend(before[^1]).Distinct().Select((id, i) => (id, i + 1));
                Assert.Equal(expected, await PinsAsync());
            }
        }

        /// <summary>The company record (no warehouse coordinates or zip code) and a load with the given shipments.</summary>
        private async Task AddLoadAsync(string loadId, params CalvaTra.DataModels.Dispatching.Shipment[] shipments)
        {
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company);
            // Tests share the company, so the setup row with id "#" is added only when missing. It
            // has no coordinates or zip code.
            if (!await db.SystemSetup.AnyAsync(s => s.Id == "#"))
                db.SystemSetup.Add(new CalvaTra.DataModels.Configurations.SystemSetup { Id = "#", Name = "Dispatch Company", StreetAddress = "1 Depot Rd" });
            // The load takes the given shipments, which may be none.
            db.Loads.Add(new CalvaTra.DataModels.Dispatching.Load { Id = loadId, Shipments = shipments.ToList(), Added = DateTime.Now });
            await db.SaveChangesAsync();
        }

        [Fact]
        public async Task LoadRouteStartsAndEndsAtAWarehouseWithoutCoordinatesOrZipCode()
        {
            // One shipment with one invoice whose customer has a location at latitude 40.2.
            await AddLoadAsync("L-ROUTE", new CalvaTra.DataModels.Dispatching.Shipment
            {
                Id = "SH-ROUTE", Date = new DateTime(2024, 5, 6, 14, 0, 0), Added = DateTime.Now,
                Invoices = new() { new CalvaTra.DataModels.Dispatching.InvoiceShipment { Id = "IS-ROUTE", Added = DateTime.Now, Invoice = new Invoice { Id = 9301,
                    Customer = new Customer { Id = "C-ROUTE", Name = "Route Customer", Locations = new() { new Location { Id = "LOC-ROUTE", Coordinates = new NetTopologySuite.Geometries.Point(-75.1, 40.2), Added = DateTime.Now } } } } } }
            });

            var stops = (await AdminAsync(@"{ dispatchingCoordinatesForLoad(loadId: ""L-ROUTE"") { lat long } }"))["dispatchingCoordinatesForLoad"].AsArray();

            // Three stops: the warehouse, the customer at 40.2, and the warehouse again. With no
            // warehouse coordinates, its stops come out at latitude 0.
            Assert.Equal(new[] { 0d, 40.2, 0d }, stops.Select(s => (double)s["lat"]));
        }

        [Fact]
        public async Task LoadWithNoOrdersOrNoShipmentsGivesOnlyTheWarehouseStops()
        {
            // One load with no shipments, and one whose shipment carries no orders.
            await AddLoadAsync("L-EMPTY");
            await AddLoadAsync("L-NO-ORDERS", new CalvaTra.DataModels.Dispatching.Shipment { Id = "SH-NO-ORDERS", Date = new DateTime(2024, 5, 6), Added = DateTime.Now });

            foreach (var load in new[] { "L-EMPTY", "L-NO-ORDERS" })
            {
                var stops = (await AdminAsync(@"query($l: String!) { dispatchingCoordinatesForLoad(loadId: $l) { lat } }", new { l = load }))["dispatchingCoordinatesForLoad"].AsArray();
                // Both give only the two warehouse stops, start and end, at latitude 0.
                Assert.Equal(new[] { 0d, 0d }, stops.Select(s => (double)s["lat"]));
            }
        }

        /// <summary>A customer, a ship-to name, an item, and an invoice, a work order and a rental with a line of the item.</summary>
        private async Task<string> AddOrdersAsync(string company, long number, string description)
        {
            // Only the rental gets a generated Guid id. The other keys derive from number: 9201
            // gives customer C9201, ship-to N9201, item I9201, and invoice and work order 9201.
            var rental = new Rental { Id = Guid.NewGuid().ToString(), CustomerId = $"C{number}", ShippingCustomerId = $"N{number}", Number = number, Status = RentalStatus.Active,
                Details = new() { new RentalDetail { Id = Guid.NewGuid().ToString(), ItemId = $"I{number}", Added = DateTime.Now, Updated = DateTime.Now } } };
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company);
            // Each detail's Id equals its order's number, which ties the line to that order.
            db.AddRange(new Customer { Id = $"C{number}", Name = "Search Customer", StreetAddress = "1 Main St" },
                new Name { Id = $"N{number}", FullName = "Jobsite", StreetAddress = "2 Yard Rd" },
                new Item { Id = $"I{number}", Description = description },
                new Invoice { Id = number, CustomerId = $"C{number}", Details = new() { new InvoiceDetail { Id = number, LineNum = 1, ItemId = $"I{number}" } } },
                new WorkOrder { Id = number, CustomerId = $"C{number}", Details = new() { new WorkOrderDetail { Id = number, LineNum = 1, ItemId = $"I{number}" } } },
                rental);
            await db.SaveChangesAsync();
            // Returned because the caller cannot rebuild the rental id from the number.
            return rental.Id;
        }

        [Fact]
        public async Task SearchForAWordOfAnItemFindsItsInvoiceWorkOrderAndRental()
        {
            var company = await app.MigratedCompany;
            // The item's description holds the searched word, but with different case.
            var rental = await AddOrdersAsync(company, 9201, "Yellow Excavator");

            var data = await AdminAsync(@"{ dispatchingSearch(search: ""excavator"", startDate: ""2024-01-01T00:00:00"", endDate: ""2024-12-31T00:00:00"", allTime: true) {
                rental { id } workOrder { id } invoice { id } } }", company: company);

            var hits = data["dispatchingSearch"].AsArray();
            // One hit per order type. The lowercase "excavator" must match "Yellow Excavator" on
            // the invoice, work order and rental lines, and the other tests' items must not match.
            Assert.Equal(3, hits.Count);
            Assert.Contains(hits, h => (string)h["rental"]?["id"] == rental);
            Assert.Contains(hits, h => (long?)h["workOrder"]?["id"] == 9201);
            Assert.Contains(hits, h => (long?)h["invoice"]?["id"] == 9201);
        }

        [Fact]
        public async Task DeletingALoadThatCarriesOrdersLeavesTheOrdersUnlinked()
        {
            var company = await app.MigratedCompany;
            var rental = await AddOrdersAsync(company, 9202, "Trailer");
            // One request creates the load and assigns all three orders; the rental id goes in as
            // the variable $r.
            await AdminAsync(@"mutation($r: String) { dispatchingLoadAdd(id: ""L9202"") { success }
                dispatchingAssignRentalToLoad(rentalId: $r, loadId: ""L9202"") { success }
                dispatchingAssignInvoiceToLoad(invoiceId: 9202, loadId: ""L9202"") { success }
                dispatchingAssignWorkOrderToLoad(workOrderId: 9202, loadId: ""L9202"") { success } }", new { r = rental }, company);
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company);
            // Each assignment put one shipment on the load, three in all.
            Assert.Equal(3, await db.Shipments.CountAsync(s => s.LoadId == "L9202"));

            var deleted = await AdminAsync(@"mutation { dispatchingLoadDelete(loadId: ""L9202"") { success } }", company: company);

            Assert.True((bool)deleted["dispatchingLoadDelete"]["success"]);
            Assert.False(await db.Loads.AnyAsync(l => l.Id == "L9202"));
            // No shipment link of any of the three orders may remain.
            Assert.Empty(await db.InvoiceShipments.Where(s => s.InvoiceId == 9202).Select(s => s.Id)
                .Concat(db.WorkOrderShipments.Where(s => s.WorkOrderId == 9202).Select(s => s.Id))
                .Concat(db.RentalShipments.Where(s => s.RentalId == rental).Select(s => s.Id)).ToListAsync());
            // The orders themselves must still exist.
            Assert.True(await db.Invoice.AnyAsync(i => i.Id == 9202) && await db.WorkOrder.AnyAsync(w => w.Id == 9202) && await db.Rentals.AnyAsync(r => r.Id == rental));
        }

        [Fact]
        public async Task UnassigningOneItemRemovesThatItemsLinkOnly()
        {
            var company = await app.MigratedCompany;
            await AddOrdersAsync(company, 9203, "Scissor Lift");
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company);
            // A second item, so each order can be put on the load once per item.
            db.Add(new Item { Id = "I9203B", Description = "Boom Lift" });
            await db.SaveChangesAsync();
            await AdminAsync(@"mutation { dispatchingLoadAdd(id: ""L9203"") { success } }", company: company);
            foreach (var (kind, key) in new[] { ("Invoice", "invoiceId"), ("WorkOrder", "workOrderId") })
            {
                // The order is assigned first for item I9203 and then for I9203B, giving two links
                // per order.
                await AdminAsync($@"mutation {{ dispatchingAssign{kind}ToLoad({key}: 9203, loadId: ""L9203"", itemId: ""I9203"") {{ success }} }}", company: company);
                await AdminAsync($@"mutation {{ dispatchingAssign{kind}ToLoad({key}: 9203, loadId: ""L9203"", itemId: ""I9203B"") {{ success }} }}", company: company);

                // An empty loadId unassigns, and only the I9203B link is expected to go.
                await AdminAsync($@"mutation {{ dispatchingAssign{kind}ToLoad({key}: 9203, loadId: """", itemId: ""I9203B"") {{ success }} }}", company: company);
            }

            // For both the invoice and the work order, only the I9203 link is left.
            Assert.Equal("I9203", Assert.Single(await db.InvoiceShipments.Where(s => s.InvoiceId == 9203).Select(s => s.ItemId).ToListAsync()));
            Assert.Equal("I9203", Assert.Single(await db.WorkOrderShipments.Where(s => s.WorkOrderId == 9203).Select(s => s.ItemId).ToListAsync()));
        }

        [Fact]
        public async Task AssigningAWorkOrderWhoseLinkHasNoShipmentPutsItOnTheLoad()
        {
            var company = await app.MigratedCompany;
            await AddOrdersAsync(company, 9204, "Dump Truck");
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company);
            // A work order link with no Shipment set, which the assignment must handle.
            db.Add(new CalvaTra.DataModels.Dispatching.WorkOrderShipment { Id = "WS9204", WorkOrderId = 9204, Added = DateTime.Now });
            await db.SaveChangesAsync();

            await AdminAsync(@"mutation { dispatchingLoadAdd(id: ""L9204"") { success }
                dispatchingAssignWorkOrderToLoad(workOrderId: 9204, loadId: ""L9204"") { success } }", company: company);

            // Goes through the link's Shipment navigation, so some link of work order 9204 must
            // now have a shipment on L9204.
            Assert.True(await db.WorkOrderShipments.AnyAsync(s => s.WorkOrderId == 9204 && s.Shipment.LoadId == "L9204"));
        }

        [Fact]
        public async Task ARentalWithoutAShipToNameCanBeAssignedToALoad()
        {
            var company = await app.MigratedCompany;
            // The rental has no CustomerId, no ShippingCustomerId and no details.
            var rental = new Rental { Id = Guid.NewGuid().ToString(), Number = 9205, Status = RentalStatus.Active };
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(company);
            db.Add(rental);
            await db.SaveChangesAsync();

            await AdminAsync(@"mutation($r: String) { dispatchingLoadAdd(id: ""L9205"") { success }
                dispatchingAssignRentalToLoad(rentalId: $r, loadId: ""L9205"") { success } }", new { r = rental.Id }, company);

            // A rental link whose shipment sits on L9205 must exist.
            Assert.True(await db.RentalShipments.AnyAsync(s => s.RentalId == rental.Id && s.Shipment.LoadId == "L9205"));
        }
    }
}
