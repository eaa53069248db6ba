/*
 * Drives one company's rental workflow over HTTP. It starts from a calendar drop that creates a
 * quote and goes through delivery, text messages, item logs, return, maintenance, surcharges,
 * notes and the customer's signing page. Setup before each test replaces the SMS configuration
 * with one under a fresh Twilio account id and registers that account with the external services
 * app, so each test can find its own sent message. Seed rows are added once per fixture and
 * reused. Results are checked in responses and by reading the rental back with its details, logs
 * and surcharges.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    public class RentalsTests : IClassFixture<AreasApp>, IAsyncLifetime
    {
        private readonly AreasApp app;
        /// <summary>
        /// A new value for each test, since xUnit builds one class instance per test, so each
        /// test's Twilio messages carry their own account id.
        /// </summary>
        private readonly string accountSid = "AC" + Guid.NewGuid().ToString("N");

        public RentalsTests(AreasApp app) => this.app = app;

        /// <summary>
        /// Runs before every test against the shared fixture database, so it has to cope with rows
        /// left by earlier tests.
        /// </summary>
        public async Task InitializeAsync()
        {
            using var db = app.CompanyDb();
            // Clearing every SMS configuration first leaves exactly one, the one added next with
            // this test's account id and token.
            db.SMSConfigs.RemoveRange(db.SMSConfigs);
            db.SMSConfigs.Add(new SMSConfig { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Name = "Twilio", AccountId = accountSid, AuthToken = "rentals-token", PhoneNumber = "(555)765-4321" });
            // The excavator item marks that seeding already happened, so customers, names, items
            // and the group are added only on the first run.
            if (!await db.Item.AnyAsync(i => i.Id == "EXC1"))
            {
                // The customer's TaxStatus names the TX8 item, which then shows up as each
                // rental's tax line.
                db.Customer.Add(new Customer { Id = "R1", Name = "Rental Customer", OfficePhone = "(555)222-3333", TaxStatus = "TX8", StreetAddress = "1 Yard Rd" });
                db.Name.Add(new Name { Id = "JOB1", FullName = "Job Site One", StreetAddress = "5 Site Ave", Phone = "(555)999-0000" });
                // StockCode becomes the rental line's ItemGroup and Spare10 its OverageCharge, as
                // the first test checks.
                db.Item.Add(new Item { Id = "EXC1", Description = "Excavator", StockCode = "EXC", ListPrice = 250m, Taxable = "T", Spare10 = "45" });
                db.Item.Add(new Item { Id = "TX8", Description = "Sales tax", ListPrice = 8m });
                db.RentalGroups.Add(new RentalGroup { Id = "EXC", Name = "Excavators", Added = DateTime.Now });
            }
            await db.SaveChangesAsync();
            // Registers this account and token with the external services app; TwilioMessagesAsync
            // later reads the messages recorded there.
            await app.GiveOutsideAsync("twilio/accounts", new { sid = accountSid, token = "rentals-token" });
        }

        /// <summary>
        /// Nothing is cleaned up per test. Rentals accumulate, so every check finds its own rows by
        /// rental id.
        /// </summary>
        public Task DisposeAsync() => Task.CompletedTask;

        /// <summary>A rental made the way the calendar makes one: an item dropped on a day.</summary>
        private async Task<string> DropItemAsync(HttpClient client, DateTime start, string itemId = "EXC1")
        {
            // Every rental here is for customer R1 and runs three days from its start. The
            // response's id is the new rental's id.
            var response = await client.PostAsJsonAsync("/api/rentals/scheduler/kendoTask", new { CustomerId = "R1", ItemId = itemId, Start = start, End = start.AddDays(3) });
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("id").GetString();
        }

        private async Task<Rental> RentalAsync(string id)
        {
            using var db = app.CompanyDb();
            // Loads the rental with its details, logs and surcharges, untracked, as a snapshot
            // that outlives the disposed context.
            return await db.Rentals.Include(r => r.Details).Include(r => r.Logs).Include(r => r.Surcharges).AsNoTracking().SingleAsync(r => r.Id == id);
        }

        [Fact]
        public async Task DroppingAnItemMakesAQuoteWithItsLineAndTax()
        {
            var id = await DropItemAsync(await app.SignedInClientAsync(), new DateTime(2026, 3, 2));

            var rental = await RentalAsync(id);
            Assert.Equal(RentalStatus.VoucherQuote, rental.Status);
            var line = rental.Details.Single(d => d.ItemId == "EXC1");
            // For one unit, price and extended price both equal the 250 list price. The group and
            // overage charge come from the item's StockCode and Spare10.
            Assert.Equal((250m, 250m, "EXC", 45m), (line.Price, line.ExtendedPrice, line.ItemGroup, line.OverageCharge));
            var tax = rental.Details.Single(d => d.TaxMode == "X");
            // The tax line is the one with TaxMode X, billed as the TX8 item. Its 20 is 8 on each
            // 100 of the 250 taxable line, using TX8's list price of 8.
            Assert.Equal(("TX8", 20m), (tax.ItemId, tax.ExtendedPrice));
        }

        [Fact]
        public async Task CalendarListsRentalsAsEventsFromDeliveryToPickup()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 4, 6));

            // Event properties are read with capitalized names here, unlike the lower-case JSON of
            // the other endpoints.
            var events = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/scheduler/kendoTasks")).RootElement;

            var item = events.EnumerateArray().Single(e => e.GetProperty("RentalId").GetString() == id);
            Assert.Equal(new DateTime(2026, 4, 6), item.GetProperty("Start").GetDateTime());
            // The event ends three days after it starts, matching the end DropItemAsync sends.
            Assert.Equal(new DateTime(2026, 4, 9), item.GetProperty("End").GetDateTime());
            Assert.Equal("Excavator", item.GetProperty("Items").GetString());
            // Tax lines are left out of the total shown.
            Assert.Equal(250m, item.GetProperty("TotalDecimal").GetDecimal());
        }

        [Fact]
        public async Task MovingAnEventChangesTheRentalDates()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 5, 4));

            // The move sends a new start and end four days apart, instead of the original three.
            var response = await client.PutAsJsonAsync("/api/rentals/scheduler/kendoTask", new { RentalId = id, Start = new DateTime(2026, 5, 11), End = new DateTime(2026, 5, 15) });

            response.EnsureSuccessStatusCode();
            var rental = await RentalAsync(id);
            Assert.Equal((new DateTime(2026, 5, 11), new DateTime(2026, 5, 15)), (rental.DeliveryDate, rental.PickupDate));
        }

        [Fact]
        public async Task OpeningAQuoteMarksItSent()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 6, 1));

            // Just reading the rental through this endpoint changes its status, so both the
            // returned copy and the stored row are checked.
            var dto = JsonDocument.Parse(await client.GetStringAsync($"/api/rentals/scheduler/{id}/rental")).RootElement;

            Assert.Equal((int)RentalStatus.QuoteSent, dto.GetProperty("status").GetInt32());
            Assert.Equal(RentalStatus.QuoteSent, (await RentalAsync(id)).Status);
        }

        [Fact]
        public async Task DeliveringWithTextSendsTheSigningLinkAndMarksTheItemOut()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 7, 6));
            (await client.PostAsJsonAsync($"/api/rentals/rentalitemlogs/{id}/items", new { RentalId = id, ItemId = "EXC1", Hours = 100 })).EnsureSuccessStatusCode();

            var response = await client.GetAsync($"/api/rentals/scheduler/{id}/setrentalstate/{(int)RentalStatus.Active}?text=true");

            response.EnsureSuccessStatusCode();
            // Filtering by this test's account id picks out its one message from those sent by
            // other tests.
            var sent = (await app.TwilioMessagesAsync()).Single(m => m["AccountSid"].ToString() == accountSid);
            // The customer's office phone, stored with parentheses and a dash, is sent in +1
            // international form.
            Assert.Equal("+15552223333", sent["To"].ToString());
            // The body holds the guest signing link with the company id, the same route
            // CustomerSignsTheContractFromTheLink opens.
            Assert.Contains($"/rentals/guest/customersign/{id}?companyId={app.CompanyId}", sent["Body"].ToString());
            var rental = await RentalAsync(id);
            Assert.Equal(RentalStatus.Active, rental.Status);
            Assert.Equal(RentalServiceStatus.Warning, rental.Logs.Single().Status);
        }

        [Fact]
        public async Task ItemLogWithMaintenanceNotesGoesToCleaning()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 8, 3));
            var added = JsonDocument.Parse(await (await client.PostAsJsonAsync($"/api/rentals/rentalitemlogs/{id}/items", new { RentalId = id, ItemId = "EXC1", Hours = 10 })).Content.ReadAsStringAsync()).RootElement;
            // A new log with only hours starts with status 1.
            Assert.Equal(1, added.GetProperty("status").GetInt32());

            // The update sends the id returned by the add, so it edits that log instead of adding
            // another.
            var updated = JsonDocument.Parse(await (await client.PutAsJsonAsync($"/api/rentals/rentalitemlogs/{id}/items", new
            {
                Id = added.GetProperty("id").GetString(), RentalId = id, ItemId = "EXC1", Hours = 10, MaintenanceNotes = "Hydraulic leak", Added = DateTime.Now
            })).Content.ReadAsStringAsync()).RootElement;

            // Adding maintenance notes moves the log to Cleaning, and the response fills in the
            // item's description.
            Assert.Equal((int)RentalServiceStatus.Cleaning, updated.GetProperty("status").GetInt32());
            Assert.Equal("Excavator", updated.GetProperty("itemDescription").GetString());
        }

        [Fact]
        public async Task ReturnedItemIsListedForMaintenanceUntilPutBackInService()
        {
            using (var db = app.CompanyDb())
            {
                // The lift's Spare10 of 30 is the hourly overage rate, and .HR is the item the
                // overage surcharge is billed under.
                db.Item.Add(new Item { Id = "LIFT1", Description = "Scissor lift", StockCode = "LIFT", ListPrice = 100m, Spare10 = "30" });
                db.Item.Add(new Item { Id = ".HR", Description = "Hour overage" });
                await db.SaveChangesAsync();
            }
            var client = await app.SignedInClientAsync();
            // The two logs that follow read 100 and then 1300 hours, so 1200 hours of use are
            // recorded before check-in.
            var id = await DropItemAsync(client, new DateTime(2026, 9, 7), "LIFT1");
            (await client.PostAsJsonAsync($"/api/rentals/rentalitemlogs/{id}/items", new { RentalId = id, ItemId = "LIFT1", Hours = 100 })).EnsureSuccessStatusCode();
            (await client.PostAsJsonAsync($"/api/rentals/rentalitemlogs/{id}/items", new { RentalId = id, ItemId = "LIFT1", Hours = 1300 })).EnsureSuccessStatusCode();
            (await client.GetAsync($"/api/rentals/scheduler/{id}/setrentalstate/{(int)RentalStatus.CheckedIn}")).EnsureSuccessStatusCode();

            // The maintenance list is read before and after the in-service call, which shows that
            // call is what removes the lift.
            var listed = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/maintenance")).RootElement;
            Assert.Contains(listed.EnumerateArray(), e => e.GetProperty("rentalId").GetString() == id && e.GetProperty("itemDescription").GetString() == "Scissor lift");

            (await client.GetAsync($"/api/rentals/agreements/{id}/inservice/LIFT1")).EnsureSuccessStatusCode();

            var after = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/maintenance")).RootElement;
            // The match is by item id across all rentals, so no rental may still list LIFT1 for
            // maintenance.
            Assert.DoesNotContain(after.EnumerateArray(), e => e.GetProperty("itemId").GetString() == "LIFT1");
            // 1200 hours used against the default 1000 allowed: 200 hours are charged at the item's rate.
            var surcharges = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/surcharge?rentalId=" + id)).RootElement;
            var overage = surcharges.EnumerateArray().Single(s => s.GetProperty("itemId").GetString() == ".HR");
            // 1200 minus 1000 gives 200 hours, and 200 × 30 = 6000 for the extended price.
            Assert.Equal((200m, 6000m), (overage.GetProperty("quantity").GetDecimal(), overage.GetProperty("extendedPrice").GetDecimal()));
            var unbilledCharges = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/unbilledSurcharges")).RootElement;
            // Both the checked-in rental's surcharge and the rental itself appear on their
            // unbilled notification lists.
            Assert.Contains(unbilledCharges.EnumerateArray(), e => e.GetProperty("rentalId").GetString() == id);
            var unbilled = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/unbilledRentals")).RootElement;
            Assert.Contains(unbilled.EnumerateArray(), e => e.GetProperty("rentalId").GetString() == id);
        }

        [Fact]
        public async Task SurchargeItemsCarryTheirListPriceAsThePriceTheWindowCopies()
        {
            using (var db = app.CompanyDb())
            {
                db.Item.Add(new Item { Id = ".WASH", Description = "Wash", ListPrice = 30m });
                await db.SaveChangesAsync();
            }

            var items = JsonDocument.Parse(await (await app.SignedInClientAsync()).GetStringAsync("/api/rentals/surcharge/surchargeItems")).RootElement;

            // The surcharge item list exposes each item's ListPrice as price, so 30 comes back for
            // the wash item.
            Assert.Equal(30m, items.EnumerateArray().Single(i => i.GetProperty("id").GetString() == ".WASH").GetProperty("price").GetDecimal());
        }

        [Fact]
        public async Task DeliveriesListReservedJobSiteRentals()
        {
            var client = await app.SignedInClientAsync();
            // Renaming to JOB1 gives the rental a job site, and setting Reserved then puts it on
            // the deliveries list.
            var id = await DropItemAsync(client, new DateTime(2026, 10, 5));
            (await client.PostAsync($"/api/rentals/agreements/{id}/changename?customerId=JOB1", null)).EnsureSuccessStatusCode();
            (await client.GetAsync($"/api/rentals/scheduler/{id}/setrentalstate/{(int)RentalStatus.Reserved}")).EnsureSuccessStatusCode();

            var deliveries = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/tasks/deliveries")).RootElement;

            var row = deliveries.EnumerateArray().Single(e => e.GetProperty("rentalId").GetString() == id);
            // The row shows the customer's name but the job site's street address, not the
            // customer's own address.
            Assert.Equal(("Rental Customer", "5 Site Ave"), (row.GetProperty("customerName").GetString(), row.GetProperty("address").GetString()));
        }

        [Fact]
        public async Task DeliveryCompletedWithTheNumberTheLogWindowSendsIsListedForPickup()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 12, 7));
            (await client.PostAsync($"/api/rentals/agreements/{id}/changename?customerId=JOB1", null)).EnsureSuccessStatusCode();

            // The item-log window completes a delivery with state 3 (and a pickup with 4).
            (await client.GetAsync($"/api/rentals/scheduler/{id}/setrentalstate/3")).EnsureSuccessStatusCode();

            // The log window's state 3 lands the job-site rental in Active status, and it is then
            // due on the pickups list.
            Assert.Equal(RentalStatus.Active, (await RentalAsync(id)).Status);
            var pickups = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/tasks/pickups")).RootElement;
            Assert.Contains(pickups.EnumerateArray(), e => e.GetProperty("rentalId").GetString() == id);
        }

        [Fact]
        public async Task GeneralNotesAreSaved()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2027, 1, 4));

            (await client.PostAsJsonAsync($"/api/rentals/agreements/{id}/notes", new { Type = "general", Notes = "Gate code 1234" })).EnsureSuccessStatusCode();

            // Notes of type general are stored in the rental's Notes field.
            Assert.Equal("Gate code 1234", (await RentalAsync(id)).Notes);
        }

        [Fact]
        public async Task CustomerSignsTheContractFromTheLink()
        {
            var id = await DropItemAsync(await app.SignedInClientAsync(), new DateTime(2026, 11, 2));
            // A client without the sign-in cookie, with automatic redirects turned off so the
            // redirect after signing can be checked.
            var guest = app.CreateClient(new Microsoft.AspNetCore.Mvc.Testing.WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            // The same url, with ns=true and the company id, is used for both the GET and the
            // POST.
            var url = $"/rentals/guest/customersign/{id}?ns=true&companyId={app.CompanyId}";
            var page = await guest.GetStringAsync(url);
            Assert.Contains("Excavator", page);
            // The antiforgery token is read from the hidden field of the rendered form and posted
            // back with the signature.
            var token = System.Text.RegularExpressions.Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

            // Only the rental id, the signature data URL and the token are posted.
            var response = await guest.PostAsync(url, new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
            {
                ["Rental.Id"] = id, ["Signature"] = "data:image/svg+xml;base64,PHN2Zy8+", ["__RequestVerificationToken"] = token
            }));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/rentals/guest/thankyou?signalr=true", response.Headers.Location.ToString());
            using var db = app.CompanyDb();
            var rental = await db.Rentals.Include(r => r.ContractSignatures).AsNoTracking().SingleAsync(r => r.Id == id);
            // Signing moves the rental to InProgress and stores the signature string unchanged as
            // its only contract signature.
            Assert.Equal(RentalStatus.InProgress, rental.Status);
            Assert.Equal("data:image/svg+xml;base64,PHN2Zy8+", rental.ContractSignatures.Single().Signature);
        }

        [Theory]
        [InlineData("/rentals")]
        [InlineData("/rentals/scheduler")]
        [InlineData("/rentals/notifications")]
        [InlineData("/rentals/tasks/dispatcher")]
        [InlineData("/rentals/tasks/trucking?mode=pickups")]
        [InlineData("/rentals/tasks/yard")]
        [InlineData("/rentals/rentalgroups")]
        [InlineData("/rentals/rentaltypes")]
        [InlineData("/sms")]
        [InlineData("/contacts")]
        public async Task ScreensRender(string url)
        {
            // Every screen is fetched as the shared signed-in user, which has no claims.
            var response = await (await app.SignedInClientAsync()).GetAsync(url);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Each page must reference the Kendo UI core script.
            Assert.Contains("kendo.ui.core.min.js", await response.Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("/sms")]
        [InlineData("/api/sms/message/conversations")]
        [InlineData("/rentals/scheduler")]
        [InlineData("/api/rentals/reports?customerId=R1")]
        public async Task AnonymousCallersAreSentToSignIn(string url)
        {
            // CompanyClient names the company but has no sign-in. Even the API routes listed must
            // redirect to the login page instead of returning data.
            var response = await app.CompanyClient().GetAsync(url);

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains("/Identity/Account/Login", response.Headers.Location.ToString());
        }

        [Fact]
        public async Task RentalEditScreenLoadsItsScript()
        {
            var client = await app.SignedInClientAsync();
            var id = await DropItemAsync(client, new DateTime(2026, 12, 7));

            var page = await client.GetStringAsync("/rentals/scheduler/rentalEdit?id=" + id);

            // The edit page must reference its script and contain the SMS and camera windows by
            // element id.
            Assert.Contains("/js/rentals/edit.js", page);
            Assert.Contains("id=\"sms-window\"", page);
            Assert.Contains("id=\"camera-window\"", page);
        }
    }
}
