/*
 * Exercises the server side of several screens against the fixture's single company database: SMS
 * recipient lookups, item-log photo storage, and custom report upload with its preview image. It
 * also covers the reports landing redirect. Rows are written straight through CompanyDb and then
 * read back over HTTP as a signed-in user. The photo test also checks the database after its
 * delete. Each test class gets its own AreasApp, so rows seeded here are seen by every test in
 * this class but not by other classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    /// <summary>SMS recipient pickers, item-log photos, the report preview and the reports landing page.</summary>
    public class PickersPhotosAndReportPagesTests : IClassFixture<AreasApp>
    {
        private readonly AreasApp app;

        public PickersPhotosAndReportPagesTests(AreasApp app) => this.app = app;

        /// <summary>
        /// Adds a user with the SystemAdmin claim and signs in through the sign-in page. Unlike
        /// SignedInClientAsync, the sign-in response is not checked here.
        /// </summary>
        private async Task<HttpClient> AdminAsync()
        {
            await app.AddUserAsync("pages-admin@example.com", new Claim("SystemAdmin", "true"));
            var client = app.CompanyClient();
            await AreasApp.SignInAsync(client, "pages-admin@example.com");
            return client;
        }

        [Fact]
        public async Task RecipientPickersListCustomersAndFindNames()
        {
            using (var db = app.CompanyDb())
            {
                db.Customer.Add(new Customer { Id = "PICK1", Name = "Picker Customer", OfficePhone = "(555)111-2222" });
                db.Name.Add(new Name { Id = "PICKN1", FullName = "Picker Jobsite", Phone = "(555)333-4444" });
                await db.SaveChangesAsync();
            }
            var client = await app.SignedInClientAsync();

            var response = await client.GetAsync("/api/sms/customers");
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            var customers = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
            // The customer list reports each customer's office phone as its number.
            Assert.Contains(customers.EnumerateArray(), c => c.GetProperty("id").GetString() == "PICK1" && c.GetProperty("number").GetString() == "(555)111-2222");
            // The filter is written in the bracketed query form a grid data source sends. It is
            // one case-insensitive contains test on name, which only the Name row with "Jobsite"
            // in its full name satisfies.
            var found = await client.GetAsync("/api/sms/customers/names?filter[logic]=and&filter[filters][0][value]=jobsite&filter[filters][0][field]=name&filter[filters][0][operator]=contains&filter[filters][0][ignoreCase]=true");
            Assert.True(found.IsSuccessStatusCode, await found.Content.ReadAsStringAsync());
            var names = JsonDocument.Parse(await found.Content.ReadAsStringAsync()).RootElement;
            // Single also shows that the seeded customer, whose name lacks the word, is not among
            // the names returned.
            Assert.Equal("PICKN1", names.EnumerateArray().Single().GetProperty("id").GetString());
        }

        [Fact]
        public async Task ItemLogPhotoIsStoredScaledAndRemoved()
        {
            var logId = Guid.NewGuid().ToString();
            using (var db = app.CompanyDb())
            {
                db.RentalItemLogs.Add(new RentalItemLog { Id = logId, Added = DateTime.Now, Notes = "photo log" });
                await db.SaveChangesAsync();
            }
            // A blank 200 by 100 bitmap encoded as PNG; only its width matters in the checks
            // below.
            using var bitmap = new SKBitmap(200, 100);
            using var png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100);
            var client = await app.SignedInClientAsync();

            // The photo goes up as base64 inside JSON and is tied to the log by LogId. The
            // response supplies the image id used for the single fetch and for the delete.
            var added = await client.PostAsJsonAsync("/api/rentals/agreements/uploadImage", new { LogId = logId, Data = Convert.ToBase64String(png.ToArray()) });
            var imageId = JsonDocument.Parse(await added.Content.ReadAsStringAsync()).RootElement.GetProperty("id").GetString();

            var thumbnail = JsonDocument.Parse(await client.GetStringAsync($"/api/rentals/agreements/{logId}/images")).RootElement.EnumerateArray().Single();
            // The list endpoint returns a thumbnail: the 200-pixel-wide upload comes back 30
            // pixels wide.
            Assert.Equal(30, SKBitmap.Decode(Convert.FromBase64String(thumbnail.GetProperty("image").GetString())).Width);
            var large = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/agreements/image/" + imageId)).RootElement;
            // Fetched by its image id, the same photo comes back 160 pixels wide, a larger scaled
            // copy than the thumbnail.
            Assert.Equal(160, SKBitmap.Decode(Convert.FromBase64String(large.GetProperty("image").GetString())).Width);
            (await client.DeleteAsync("/api/rentals/agreements/images/" + imageId)).EnsureSuccessStatusCode();
            using var check = app.CompanyDb();
            // A new context reads the table after the delete, so it sees the stored state: no
            // photo row for this log may remain.
            Assert.False(await check.ItemLogImages.AnyAsync(i => i.LogId == logId));
        }

        [Fact]
        public async Task ReportWithDefaultParametersGetsAPreviewImageAndTheLandingPageGoesToTheReports()
        {
            var client = await AdminAsync();
            var landing = await client.GetAsync("/companies/reports");
            // The landing page answers with a redirect whose target carries the company id taken
            // from the request's CompanyId header.
            Assert.Equal("/companies/reports/reports?id=" + app.CompanyId, landing.Headers.Location?.ToString());

            // A minimal report definition: one SQL data source over the customer table and one
            // detail text box bound to the name field.
            var definition = "<Report Name=\"Preview List\" DataSourceName=\"customers\"><DataSources>" +
                "<SqlDataSource Name=\"customers\" ProviderName=\"Npgsql\" SelectCommand=\"SELECT id, name FROM customer ORDER BY id\" /></DataSources>" +
                "<Items><DetailSection Name=\"detail\"><Items><TextBox Name=\"name\" Value=\"= Fields.name\" /></Items></DetailSection></Items></Report>";
            var upload = new MultipartFormDataContent();
            // The uploaded file name is the same string later sent as the report id, which ties
            // the PUT to this upload.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(definition)), "customFiles", "3-300 Preview List.trdx");
            (await client.PostAsync("/api/companies/reports/manage/uploadcustom", upload)).EnsureSuccessStatusCode();
            // The preview is expected under wwwroot in the test output folder, with the company id
            // in its file name.
            var preview = Path.Combine(AppContext.BaseDirectory, "wwwroot", "images", "reports", $"preview_list_-_{app.CompanyId}.jpg");

            // Saving the custom report with default parameters is the step expected to write the
            // preview image.
            var updated = await client.PutAsJsonAsync("/api/companies/reports/manage", new
            {
                id = "3-300 Preview List.trdx", isCustom = true, cramId = "3-300", name = "Preview List", printChannelId = 1,
                defaultParameters = "companyName=Areas", categoryIds = new string[0]
            });

            Assert.True(updated.IsSuccessStatusCode, await updated.Content.ReadAsStringAsync());
            try
            {
                using var image = SKBitmap.Decode(preview);
                Assert.True(image.Width > 0);
            }
            finally
            {
                // The file lies outside the databases the fixture drops, so it is deleted even
                // when the check above fails.
                File.Delete(preview);
            }
        }
    }
}
