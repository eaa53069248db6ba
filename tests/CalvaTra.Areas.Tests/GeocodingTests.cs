/*
 * Integration tests for the contact geocoding page, run against a shared AreasApp and its company
 * database. InitializeAsync seeds two customers, a ZIP code, a provider key and one known address
 * before each test, and skips the seeding once GEO1 exists. The tests post forms with an
 * antiforgery token taken from the page. Then they check the HTTP status and either the stored
 * Location rows or the count of scheduled Hangfire jobs. Seeded rows are never removed, so tests
 * see one another's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using NetTopologySuite.Geometries;
using Location = CalvaTra.DataModels.Contacts.Location;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    /// <summary>
    /// IClassFixture shares one AreasApp, and thus one database, across all tests in the class,
    /// while xUnit creates a new instance per test.
    /// </summary>
    public class GeocodingTests : IClassFixture<AreasApp>, IAsyncLifetime
    {
        private readonly AreasApp app;

        public GeocodingTests(AreasApp app) => this.app = app;

        public async Task InitializeAsync()
        {
            using var db = app.CompanyDb();
            // The check makes seeding idempotent: adding GEO1 and ZIP 62701 a second time would
            // break the save on their duplicate keys.
            if (await db.Customer.AnyAsync(c => c.Id == "GEO1"))
                return;
            db.ZipCode.Add(new ZipCode { Id = "62701", City = "Springfield", State = "IL" });
            db.Customer.Add(new Customer { Id = "GEO1", Name = "Mapped Customer", StreetAddress = "12 Main St", ZipCodeId = "62701" });
            db.Customer.Add(new Customer { Id = "GEO2", Name = "Unknown Street", StreetAddress = "99 Nowhere Rd", ZipCodeId = "62701" });
            await db.SaveChangesAsync();
            // The app gets a provider key and one address record for "12 Main St". Its coordinates
            // and postal fields are the values the assertions below expect.
            await app.GiveOutsideAsync("keys", new { provider = "google", key = "google-key" });
            await app.GiveOutsideAsync("addresses", new
            {
                houseNumber = "12", street = "Main St", city = "Springfield", county = "Sangamon County", state = "IL",
                zip = "62701", country = "US", latitude = 39.8017, longitude = -89.6436
            });
        }

        public Task DisposeAsync() => Task.CompletedTask;

        /// <summary>
        /// Posts to the page's Customer handler, which geocodes the single customer with the given
        /// id.
        /// </summary>
        private async Task<HttpResponseMessage> GeocodeCustomerAsync(string customerId)
        {
            var client = app.CompanyClient();
            var token = await AreasApp.AntiforgeryTokenAsync(client, "/contacts/geocoding");
            return await client.PostAsync("/contacts/geocoding?handler=Customer", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["CustomerId"] = customerId,
                ["__RequestVerificationToken"] = token
            }));
        }

        [Fact]
        public async Task BatchQueuesTheCustomersThatLackALocation()
        {
            var client = app.CompanyClient();
            var token = await AreasApp.AntiforgeryTokenAsync(client, "/contacts/geocoding");
            // The count is read before posting, so the assertion only needs it to grow; jobs left
            // by other tests do not matter.
            var scheduled = Hangfire.JobStorage.Current.GetMonitoringApi().ScheduledCount();

            var response = await client.PostAsync("/contacts/geocoding", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Customers"] = "true", ["Names"] = "false", ["Vendors"] = "false", ["__RequestVerificationToken"] = token
            }));

            // A 302 shows the form was accepted and the client did not follow the redirect.
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.True(Hangfire.JobStorage.Current.GetMonitoringApi().ScheduledCount() > scheduled);
        }

        [Fact]
        public async Task BatchGeocodesACustomerAndANameThatAlreadyHaveALocation()
        {
            // Setup for the stale cases: GEO3's location was updated a day before the customer
            // itself, and GEON's location has no coordinates.
            using (var db = app.CompanyDb())
            {
                // The customer's location is older than the customer; the name's has no coordinates.
                db.Customer.Add(new Customer { Id = "GEO3", Name = "Moved Customer", StreetAddress = "12 Main St", ZipCodeId = "62701", Updated = DateTime.Now });
                db.Name.Add(new Name { Id = "GEON", FullName = "Unmapped Name", StreetAddress = "12 Main St", ZipCodeId = "62701" });
                db.Locations.Add(new Location { Id = "LGEO3", CustomerId = "GEO3", Street = "Old Rd", Coordinates = new Point(1, 2), Added = DateTime.Now, Updated = DateTime.Now.AddDays(-1) });
                db.Locations.Add(new Location { Id = "LGEON", NameId = "GEON", Street = "Old Rd", Added = DateTime.Now, Updated = DateTime.Now });
                await db.SaveChangesAsync();
            }
            var client = app.CompanyClient();
            var token = await AreasApp.AntiforgeryTokenAsync(client, "/contacts/geocoding");

            var response = await client.PostAsync("/contacts/geocoding", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Customers"] = "true", ["Names"] = "true", ["Vendors"] = "false", ["__RequestVerificationToken"] = token
            }));

            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // Each ends with one location, at the provider's coordinates.
            static bool Geocoded(List<Location> l) => l.Count(x => x.CustomerId == "GEO3") == 1 && l.Count(x => x.NameId == "GEON") == 1
                && l.All(x => x.Coordinates != null && (x.Coordinates.X, x.Coordinates.Y) == (39.8017, -89.6436));
            // Polls the database until the predicate holds, with 120 passed as the limit. The
            // batch runs in the background, so the rows may not be updated yet when the post
            // returns.
            var locations = await AreasApp.WaitForAsync(async () =>
            {
                using var db = app.CompanyDb();
                return await db.Locations.Where(l => l.CustomerId == "GEO3" || l.NameId == "GEON").ToListAsync();
            }, Geocoded, 120);
            // The returned list is checked again with the same predicate.
            Assert.True(Geocoded(locations));
        }

        [Fact]
        public async Task PageCountsTheContacts()
        {
            var page = await app.CompanyClient().GetStringAsync("/contacts/geocoding");

            using var db = app.CompanyDb();
            // The format adds group separators from the current culture, so 1234 customers appear
            // as "1,234" and 5 as "5".
            Assert.Contains($"{await db.Customer.CountAsync():#,###0}", page);
            Assert.Contains("Geocode Contacts", page);
        }

        [Fact]
        public async Task GeocodingACustomerStoresItsLocationFromTheProvider()
        {
            var response = await GeocodeCustomerAsync("GEO1");

            // HttpStatusCode.Redirect and HttpStatusCode.Found are the same value, 302.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            using var db = app.CompanyDb();
            // SingleAsync throws if GEO1 has no location or more than one.
            var location = await db.Locations.Include(l => l.PostalCode).SingleAsync(l => l.CustomerId == "GEO1");
            // The code stores latitude as X and longitude as Y.
            Assert.Equal((39.8017, -89.6436), (location.Coordinates.X, location.Coordinates.Y));
            Assert.Equal(("12", "Main St"), (location.HouseNumber, location.Street));
            Assert.Equal(("62701", "Springfield", "Sangamon County", "IL"), (location.PostalCode.Code, location.PostalCode.City, location.PostalCode.Area, location.PostalCode.State));
        }

        [Fact]
        public async Task MelissaLookupTakesThePostalCodeFromTheReply()
        {
            // The key record is switched to the provider "melissa" before the service is built and
            // queried directly.
            await app.GiveOutsideAsync("keys", new { provider = "melissa", key = "melissa-key" });
            // The URL points the service at the app's external services address instead of a
            // configured endpoint.
            var melissa = new CalvaTra.Server.Integrations.AddressLookup.Melissa.MelissaAddressLookupService(new CalvaTra.Server.Integrations.AddressLookup.Melissa.MelissaAddressLookupConfig
            {
                ApiKey = "melissa-key",
                Url = app.ExternalServicesUrl + "/melissa/v2/lookups/addresscheck/address/"
            });

            var result = await melissa.GetLocationAsync("12 Main St, Springfield, IL 62701");

            Assert.Equal(("12", "Main St"), (result.HouseNumber, result.Street));
            Assert.Equal(("62701", "Springfield", "IL"), (result.PostalCode.Code, result.PostalCode.City, result.PostalCode.State));
        }

        [Fact]
        public async Task AnAddressTheProviderDoesNotKnowFailsWithoutALocation()
        {
            // GEO2's street, "99 Nowhere Rd", does not match the one address given in
            // InitializeAsync.
            var response = await GeocodeCustomerAsync("GEO2");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);

            using var db = app.CompanyDb();
            // A failed lookup must leave no Location row behind for the customer.
            Assert.False(await db.Locations.AnyAsync(l => l.CustomerId == "GEO2"));
        }
    }
}
