/*
 * Round-trips rows of the company schema through the repositories and the EF Core context. Each
 * test writes in one context and checks in a fresh one, so values must come back from the database
 * rather than from the first context's change tracker. Several checks cover values the tests never
 * set themselves: included navigations, invoice and work order dates rows and their weights, a
 * bank transaction's reference, and the rows of a database function. Raw search queries are also
 * checked against the result types they map onto. xUnit builds a new instance of the class for
 * every test, so each test gets its own CompanyDatabase through InitializeAsync and DisposeAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.FormTemplates.JsonModels;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Users;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;
using CalvaTra.Server.Data.Repositories;
using CalvaTra.Server.Data.Repositories.Reports;
using CalvaTra.Server.Data.Repositories.Users;
using Microsoft.EntityFrameworkCore;
using NetTopologySuite.Geometries;
using Xunit;
using Location = CalvaTra.DataModels.Contacts.Location;

namespace CalvaTra.Data.Tests
{
    /// <summary>Writes rows of the main entities through the repositories and reads them back from a new context.</summary>
    public class RepositoryTests : IAsyncLifetime
    {
        /// <summary>
        /// Each test's instance holds its own CompanyDatabase. The Single and Count checks below
        /// assume the tables start with only what that test writes.
        /// </summary>
        private readonly CompanyDatabase database = new();

        public async Task InitializeAsync()
        {
            await database.InitializeAsync();
            // Runs after InitializeAsync. Every test body depends on the schema being in place
            // before its first context is created.
            await database.MigrateAsync();
        }

        /// <summary>
        /// Hands disposal to the database object once the test has finished.
        /// </summary>
        public Task DisposeAsync() => database.DisposeAsync();

        [Fact]
        public async Task RentalWithCustomerAndLinesReadsBackWithItsIncludes()
        {
            string rentalId;
            using (var db = database.CreateContext())
            {
                // The customer, ship-to name and item are saved first because the rental and its
                // line point at them by the ids C1, N1 and EX1.
                await db.AddAsync(new Customer { Id = "C1", Name = "Jones, Ann" });
                await db.AddAsync(new Name { Id = "N1", FullName = "Jobsite" });
                await db.AddAsync(new Item { Id = "EX1", Description = "Excavator" });
                await db.SaveChangesAsync();

                // No Id is given, so the assertion after the call expects AddAsync to hand back
                // the rental with a key filled in.
                var rental = await new RentalsRepository(db).AddAsync(new Rental
                {
                    CustomerId = "C1",
                    ShippingCustomerId = "N1",
                    Number = 7,
                    DeliveryDate = new DateTime(2024, 5, 1),
                    PickupDate = new DateTime(2024, 5, 3),
                    Status = RentalStatus.Active,
                    Details = new List<RentalDetail> { new RentalDetail { Id = Guid.NewGuid().ToString(), ItemId = "EX1", Added = DateTime.Now, Updated = DateTime.Now } }
                });
                rentalId = rental.Id;
                Assert.False(string.IsNullOrEmpty(rentalId));
            }

            using (var db = database.CreateContext())
            {
                // The fresh context has nothing tracked for EF Core to fix up. Customer,
                // ShippingCustomer and each detail's Item are therefore non-null here only if
                // GetByIdAsync loads them itself.
                var rental = await new RentalsRepository(db).GetByIdAsync(rentalId);
                Assert.Equal("Jones, Ann", rental.Customer.Name);
                Assert.Equal("Jobsite", rental.ShippingCustomer.FullName);
                Assert.Equal("Excavator", Assert.Single(rental.Details).Item.Description);
                Assert.Equal(RentalStatus.Active, rental.Status);

                // A detached copy with new values lands on the tracked row
                await new RentalsRepository(db).UpdateAsync(new Rental { Id = rentalId, CustomerId = "C1", ShippingCustomerId = "N1", Number = 8, Status = RentalStatus.Active, DeliveryDate = rental.DeliveryDate, PickupDate = rental.PickupDate, Added = rental.Added });
            }

            using (var db = database.CreateContext())
            {
                // Read through a third context, Number must now be 8, the value sent in the
                // detached copy. The other fields were copied from the loaded row, so nothing else
                // changes.
                Assert.Equal(8, (await db.Rentals.SingleAsync(r => r.Id == rentalId)).Number);

                // The row shape of the dispatcher's rental search
                var found = await db.RentalSearchResults.FromSqlRaw(@"SELECT rentals.id, rentals.number, customer.secondary_address AS lattitude, customer.ship_address2 AS longitude
                    FROM rentals LEFT JOIN customer ON customer.id = rentals.customer_id").ToListAsync();
                // One rental was written, so the raw query must yield exactly one row. Mapping it
                // shows that the selected columns and aliases fit the RentalSearchResults type.
                Assert.Equal(8, Assert.Single(found).Number);
            }
        }

        [Fact]
        public async Task ReportsCategoriesAndAuthorizationRulesReadBack()
        {
            using (var db = database.CreateContext())
            {
                var category = await new CategoriesRepository(db).AddAsync(new Category { Name = "Rentals" });
                // Two reports share the id Open.trdx and differ only in IsCustom. Both must save,
                // so that pair is what tells reports apart.
                await new ReportsRepository(db).AddAsync(new Report { Id = "Open.trdx", IsCustom = true, Name = "Open rentals", PrintChannelId = 1 });
                await new ReportsRepository(db).AddAsync(new Report { Id = "Open.trdx", IsCustom = false, Name = "Open rentals (standard)", PrintChannelId = 1 });
                // The category link, and the authorization rule below, name their report by the
                // same pair of id and IsCustom.
                db.ReportCategoryLinks.Add(new ReportCategory { CategoryId = category.Id, ReportId = "Open.trdx", ReportIsCustom = true });
                var group = await new UserGroupsRepository(db).AddAsync(new UserGroup { Name = "Yard", Policies = new[] { "RentalsRead" }, Members = new[] { "u1" } });
                db.ReportAuthorizationRules.Add(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), UserGroupId = group.Id, ReportId = "Open.trdx", ReportIsCustom = true, Added = DateTime.Now, Updated = DateTime.Now });
                await new StylesheetsRepository(db).AddAsync(new Stylesheet { Name = "Plain", Styles = new byte[] { 1, 2 } });
                // The category link and the rule were only added to their DbSets; this save writes
                // them.
                await db.SaveChangesAsync();
            }

            using (var db = database.CreateContext())
            {
                // The last argument chooses between the two rows with the shared id: true returns
                // "Open rentals" and false returns "Open rentals (standard)".
                var custom = await new ReportsRepository(db).GetByIdAsync("Open.trdx", true, true);
                Assert.Equal("Open rentals", custom.Name);
                Assert.Equal("Open rentals (standard)", (await new ReportsRepository(db).GetByIdAsync("Open.trdx", true, false)).Name);
                Assert.Equal("Rentals", (await db.ReportCategoryLinks.Include(l => l.Category).SingleAsync(l => l.ReportId == "Open.trdx")).Category.Name);
                // Only one rule exists, so SingleAsync fails if Get drops it or returns
                // duplicates. The Include loads the report so IsCustom can show the rule is tied
                // to the custom one.
                var rule = await new ReportAuthorizationRepository(db).Get(showExcluded: true).Include(r => r.Report).SingleAsync();
                Assert.True(rule.Report.IsCustom);
                // Members is stored as a string array and must come back holding the one member
                // u1.
                Assert.Equal(new[] { "u1" }, (await db.UserGroups.SingleAsync()).Members);
                // The stylesheet's byte array must survive the round trip unchanged.
                Assert.Equal(new byte[] { 1, 2 }, (await new StylesheetsRepository(db).GetActiveOrdered().SingleAsync()).Styles);

                // Of the two reports with this id exactly one must remain, so the delete may not
                // match on the id alone.
                await new ReportsRepository(db).DeleteAsync("Open.trdx", false, true);
                Assert.Equal(1, await db.Reports.CountAsync());
            }
        }

        [Fact]
        public async Task DispatchingGeographyAndJsonColumnsReadBack()
        {
            using (var db = database.CreateContext())
            {
                // The driver and vehicle go in through their repositories and are read back below
                // through Get(true).
                await new DriversRepository(db).AddAsync(new Driver { Name = "Sam" });
                await new VehiclesRepository(db).AddAsync(new Vehicle { Name = "Truck 4" });
                await db.AddAsync(new Customer { Id = "C2", Name = "Acme" });
                // SRID 4326 marks the point as longitude/latitude, so X holds -75.1 and Y holds
                // the latitude 40.2 checked below.
                await db.AddAsync(new Location { Id = "L1", CustomerId = "C2", Street = "Main St", Coordinates = new Point(-75.1, 40.2) { SRID = 4326 }, Added = DateTime.Now, Updated = DateTime.Now });
                // Schema and ValidTables are lists of JSON model types. The read-back checks that
                // Schema's one field, Fuel, survives the round trip.
                await db.AddAsync(new FormTemplate { Id = "F1", Name = "Checklist", Schema = new List<FieldDefinition> { new FieldDefinition { Name = "Fuel" } }, ValidTables = new List<ValidTables> { default }, Added = DateTime.Now, Updated = DateTime.Now });
                // The delivery date triggers add a dates row for a new invoice
                await db.AddAsync(new Invoice { CustomerId = "C2", DeliveryDate = new DateTime(2024, 6, 1) });
                // The invoice has no Id or Dates set here; the asserts below expect both to be
                // filled in after this save.
                await db.SaveChangesAsync();
            }

            using (var db = database.CreateContext())
            {
                Assert.Equal("Sam", (await new DriversRepository(db).Get(true).SingleAsync()).Name);
                Assert.Equal("Truck 4", (await new VehiclesRepository(db).Get(true).SingleAsync()).Name);
                Assert.Equal(40.2, (await db.Locations.SingleAsync()).Coordinates.Y);
                Assert.Equal("Fuel", Assert.Single((await db.FormTemplates.SingleAsync()).Schema).Name);
                var invoice = await db.Invoice.Include(i => i.Dates).SingleAsync();
                // The single dates row takes its StartDate from the invoice's DeliveryDate of
                // 2024-06-01.
                Assert.Equal(new DateTime(2024, 6, 1), Assert.Single(invoice.Dates).StartDate);

                var found = await db.InvoiceSearchResults.FromSqlRaw(@"SELECT invoice.id, customer.secondary_address AS lattitude, customer.ship_address2 AS longitude
                    FROM invoice LEFT JOIN customer ON customer.id = invoice.customer_id").ToListAsync();
                // Same join as the rental search, here for invoices. The one row's Id must be the
                // invoice's generated id.
                Assert.Equal(invoice.Id, Assert.Single(found).Id);
            }
        }

        [Fact]
        public async Task EditingAnInvoiceLineSetsTheDeliveryWeightFromTheLinesInsteadOfAddingToIt()
        {
            using (var db = database.CreateContext())
            {
                await db.AddAsync(new Customer { Id = "C3", Name = "Baker" });
                var invoice = new Invoice { CustomerId = "C3", DeliveryDate = new DateTime(2024, 6, 1) };
                await db.AddAsync(invoice);
                // Saving first gives the invoice its generated Id, which the detail row below
                // needs.
                await db.SaveChangesAsync();
                // A detail row carries its invoice's id
                await db.AddAsync(new InvoiceDetail { Id = invoice.Id, LineNum = 1, SellQuantity = 2, TaxableAndWeight = "{\"weight\": \"2.5\"}" });
                await db.SaveChangesAsync();

                var line = await db.InvoiceDetail.SingleAsync();
                // Editing the quantity from 2 to 3 must make the dates row's weight follow the
                // line.
                line.SellQuantity = 3;
                await db.SaveChangesAsync();
            }

            using (var db = database.CreateContext())
            {
                // 7.5 is 3 × 2.5, the total of the lines after the edit. Adding the new line
                // weight to the old one would give 5 + 7.5 = 12.5.
                Assert.Equal(7.5m, (await db.InvoiceDates.SingleAsync()).Weight);
            }
        }

        [Fact]
        public async Task ChangingTheDeliveryDateKeepsTheWeightOfTheLines()
        {
            using (var db = database.CreateContext())
            {
                await db.AddAsync(new Customer { Id = "C4", Name = "Carter" });
                var invoice = new Invoice { CustomerId = "C4", DeliveryDate = new DateTime(2024, 6, 1) };
                // The work order's Id is set by hand, while the invoice's is generated on save.
                var workOrder = new WorkOrder { Id = 41, CustomerId = "C4", DeliveryDate = new DateTime(2024, 6, 1) };
                await db.AddRangeAsync(invoice, workOrder);
                // Saved before the details so that invoice.Id holds its generated value.
                await db.SaveChangesAsync();
                await db.AddRangeAsync(new InvoiceDetail { Id = invoice.Id, LineNum = 1, SellQuantity = 3, TaxableAndWeight = "{\"weight\": \"2.5\"}" },
                    new WorkOrderDetail { Id = workOrder.Id, LineNum = 1, OrderedQuantity = 2, TaxableAndWeight = "{\"weight\": \"4\"}" });
                await db.SaveChangesAsync();

                // Moving both delivery dates by a week must leave each dates row's weight equal to
                // the total of its lines.
                invoice.DeliveryDate = workOrder.DeliveryDate = new DateTime(2024, 6, 8);
                await db.SaveChangesAsync();
            }

            using (var db = database.CreateContext())
            {
                // For the invoice, 3 × 2.5 = 7.5; for the work order, 2 × 4 = 8.
                Assert.Equal(7.5m, (await db.InvoiceDates.SingleAsync()).Weight);
                Assert.Equal(8m, (await db.WorkOrderDates.SingleAsync()).Weight);
            }
        }

        [Fact]
        public async Task OutstandingTransactionsOfABankStatementReadThroughTheDatabaseFunction()
        {
            long statementId;
            using (var db = database.CreateContext())
            {
                await db.AddAsync(new GlAccount { Id = 1000, Name = "Checking" });
                var statement = new BankStatement { GlAccountId = 1000, Date = new DateTime(2024, 1, 31), StartBalance = 0, EndBalance = 0 };
                await db.AddAsync(statement);
                // The transaction is on the statement's account 1000, carries reference 101, and
                // is dated 15 January, before the statement date of 31 January.
                await db.AddAsync(new LedgerBankTransaction { Ledger = 1, Id = 1, Date = new DateTime(2024, 1, 15), GlAccountId = 1000, Amount = 25, LedgerType = "L", ReferenceNumber = "101" });
                await db.SaveChangesAsync();
                // The statement's Id is read only after the save, which is when it is filled in.
                statementId = statement.Id;
            }

            using (var db = database.CreateContext())
            {
                // FromSqlInterpolated turns statementId into a parameter for the set-returning
                // function. The one transaction must come back flagged outstanding, with its
                // statement id and reference.
                var rows = await db.OutstandingTransactionReportItems
                    .FromSqlInterpolated($"SELECT * FROM bank_statement_outstanding_transactions({statementId})").ToListAsync();
                var row = Assert.Single(rows);
                Assert.Equal(statementId, row.StatementId);
                Assert.Equal("101", row.ReferenceNumber);
                Assert.True(row.IsOutstanding);
            }
        }

        [Fact]
        public async Task APrintedCheckNumberSavesAndBecomesItsBankTransactionsReference()
        {
            var date = new DateTime(2024, 2, 1);
            using (var db = database.CreateContext())
            {
                await db.AddAsync(new GlAccount { Id = 1000, Name = "Checking" });
                // The bank transaction is saved with no ReferenceNumber. Its Id of 101 matches the
                // check's CheckId below.
                await db.AddAsync(new LedgerBankTransaction { Ledger = 1, Id = 101, Date = date, GlAccountId = 1000, Amount = 40, LedgerType = "P" });
                await db.SaveChangesAsync();
                // The check is written in a second save, after its bank transaction exists.
                await db.AddAsync(new AccountsPayableCheck { Id = "P1", CheckId = "101", Date = date, Amount = 40, PrintedCheckId0 = "5001" });
                await db.SaveChangesAsync();
            }

            using (var db = database.CreateContext())
            {
                Assert.Equal("5001", (await db.AccountsPayableCheck.SingleAsync()).PrintedCheckId0);
                // The transaction's ReferenceNumber is expected to become the printed number 5001,
                // not the 101 it is linked by.
                Assert.Equal("5001", (await db.LedgerBankTransactions.SingleAsync()).ReferenceNumber);
            }
        }
    }
}
