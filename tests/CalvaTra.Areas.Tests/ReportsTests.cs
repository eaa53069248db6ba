/*
 * Drives the report areas end to end over HTTP against one shared AreasApp. A system administrator
 * signs in through the sign-in page, categories and custom reports go in through the management
 * APIs, and results are read back as JSON, files, PDFs and workbooks, or straight from the company
 * database. Every test in the class shares the fixture, so the admin user, category 3 and uploaded
 * reports carry over from test to test, and setup steps check before they add. The rendering tests
 * first upload a custom report and then address it by its encoded id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    /// <summary>
    /// xUnit builds one AreasApp for the whole class and hands it to each test instance, so users,
    /// categories and uploads made by one test are seen by the others.
    /// </summary>
    public class ReportsTests : IClassFixture<AreasApp>
    {
        private readonly AreasApp app;

        public ReportsTests(AreasApp app) => this.app = app;

        /// <summary>A client signed in (through the sign-in page) as a system administrator, naming the company.</summary>
        private async Task<HttpClient> AdminAsync()
        {
            // The user is added only when the lookup finds no user of that name, so each test can
            // call this helper on the shared app without adding the administrator twice.
            using (var scope = app.Services.CreateScope())
                if (await scope.ServiceProvider.GetRequiredService<UserManager<User>>().FindByNameAsync("reports-admin@example.com") == null)
                    await app.AddUserAsync("reports-admin@example.com", new Claim("SystemAdmin", "true"));
            var client = app.CompanyClient();
            // The sign-in must answer with a redirect; any other status fails the test here,
            // before the client is returned.
            Assert.Equal(HttpStatusCode.Redirect, (await AreasApp.SignInAsync(client, "reports-admin@example.com")).StatusCode);
            return client;
        }

        /// <summary>
        /// Adds a non-custom category only when the listing has no entry with the same id, so every
        /// test that needs category 3 can call it, in any order.
        /// </summary>
        private static async Task EnsureCategoryAsync(HttpClient client, string id, string name)
        {
            var all = JsonDocument.Parse(await client.GetStringAsync("/api/companies/reports/categories/list?filter=both")).RootElement;
            if (!all.EnumerateArray().Any(c => c.GetProperty("id").GetString() == id))
                (await client.PostAsJsonAsync("/api/companies/reports/categories/list", new { id, name, isCustom = false })).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Runs once per management page. Each page must load with 200 for the company named in the
        /// id query and must contain a link to that company's migrations page, which is taken as
        /// the sign that its menu was rendered.
        /// </summary>
        [Theory]
        [InlineData("/companies/reports/categories")]
        [InlineData("/companies/reports/reports")]
        [InlineData("/stylesheets/manage/stylesheets")]
        public async Task ManagementPagesLoadTheCompanyAndItsMenu(string path)
        {
            var client = await AdminAsync();

            var response = await client.GetAsync(path + "?id=" + app.CompanyId);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("/companies/migrations?id=" + app.CompanyId, await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task CategoriesAreAddedAndListed()
        {
            var client = await AdminAsync();

            // Passes whether this call adds category 3 or an earlier test already did, because the
            // test asserts only that an entry with the name Sales is present.
            await EnsureCategoryAsync(client, "3", "Sales");

            var all = JsonDocument.Parse(await client.GetStringAsync("/api/companies/reports/categories/list?filter=both")).RootElement;
            Assert.Contains(all.EnumerateArray(), c => c.GetProperty("id").GetString() == "3" && c.GetProperty("name").GetString() == "Sales");
        }

        [Fact]
        public async Task RenamingACategoryKeepsItsNotes()
        {
            var client = await AdminAsync();
            (await client.PostAsJsonAsync("/api/companies/reports/categories/list", new { id = "C7", name = "Yard", notes = "Yard reports", isCustom = true })).EnsureSuccessStatusCode();
            // The row is read into a dictionary so that every field the listing returns, notes
            // included, goes back in the PUT; the values stay JSON elements and are written back
            // as they were read.
            var row = JsonSerializer.Deserialize<Dictionary<string, object>>(JsonDocument.Parse(await client.GetStringAsync("/api/companies/reports/categories/list"))
                .RootElement.EnumerateArray().Single(c => c.GetProperty("id").GetString() == "C7").GetRawText());

            // The grid puts back the row it was given, with the new name.
            row["name"] = "Yard and Fleet";
            (await client.PutAsJsonAsync("/api/companies/reports/categories/list", row)).EnsureSuccessStatusCode();

            var renamed = JsonDocument.Parse(await client.GetStringAsync("/api/companies/reports/categories/list")).RootElement.EnumerateArray().Single(c => c.GetProperty("id").GetString() == "C7");
            // The notes written by the first POST must survive a PUT that changes only the name.
            Assert.Equal(("Yard and Fleet", "Yard reports"), (renamed.GetProperty("name").GetString(), renamed.GetProperty("notes").GetString()));
        }

        [Fact]
        public async Task UploadedReportIsListedInItsDefaultCategoryAndDownloadsAsTrdx()
        {
            var client = await AdminAsync();
            // Category 3 must exist so the report's category id can be matched to the name Sales.
            await EnsureCategoryAsync(client, "3", "Sales");
            var upload = new MultipartFormDataContent();
            // The file goes in the customFiles part. From the name 3-100 Invoice Summary.trdx the
            // test later expects cramId 3-100, name Invoice Summary and category 3, the digit
            // before the dash.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("<Report Name=\"Invoice Summary\" />")), "customFiles", "3-100 Invoice Summary.trdx");

            var uploaded = await client.PostAsync("/api/companies/reports/manage/uploadcustom", upload);
            // The response body is used as the failure message, so a refused upload reports the
            // server's reason.
            Assert.True(uploaded.IsSuccessStatusCode, await uploaded.Content.ReadAsStringAsync());

            var reports = JsonDocument.Parse(await client.GetStringAsync("/api/companies/reports/manage")).RootElement;
            var report = reports.EnumerateArray().Single(r => r.GetProperty("id").GetString() == "3-100 Invoice Summary.trdx");
            Assert.Equal(("3-100", "Invoice Summary", true), (report.GetProperty("cramId").GetString(), report.GetProperty("name").GetString(), report.GetProperty("isCustom").GetBoolean()));
            Assert.Equal(new[] { "3" }, report.GetProperty("categoryIds").EnumerateArray().Select(c => c.GetString()));
            Assert.Equal(new[] { "Sales" }, report.GetProperty("categoryNames").EnumerateArray().Select(c => c.GetString()));

            // The file name contains spaces, so it is escaped for the path; custom=true matches
            // how the report was uploaded.
            var download = await client.GetAsync("/companies/reports/download/" + System.Uri.EscapeDataString("3-100 Invoice Summary.trdx") + "?custom=true");
            download.EnsureSuccessStatusCode();
            // The Content-Disposition file name may arrive in quotes, so surrounding quotes are
            // trimmed before comparing.
            Assert.Equal("3-100 Invoice Summary.trdx", download.Content.Headers.ContentDisposition.FileName.Trim('"'));
            Assert.Contains("Invoice Summary", await download.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ReportManagementNeedsACompanyAdministrator()
        {
            // This client never signs in and the test requires only a non-200 status, so a
            // redirect to sign-in, a 401 or a 403 all pass.
            var response = await app.CompanyClient().GetAsync("/api/companies/reports/manage");

            Assert.NotEqual(HttpStatusCode.OK, response.StatusCode);
        }

        /// <summary>A custom report listing the company's customers; returns its encoded id (as report URLs carry it).</summary>
        private static async Task<string> UploadCustomerListAsync(HttpClient client)
        {
            // The report selects id and name from the customer table through an Npgsql SQL data
            // source, and its detail section prints one name per row, so rendering must reach the
            // company database.
            var definition = "<Report Name=\"Customer List\" DataSourceName=\"customers\"><DataSources>" +
                "<SqlDataSource Name=\"customers\" ProviderName=\"Npgsql\" SelectCommand=\"SELECT id, name FROM customer ORDER BY id\" /></DataSources>" +
                "<Items><DetailSection Name=\"detail\"><Items><TextBox Name=\"name\" Value=\"= Fields.name\" /></Items></DetailSection></Items></Report>";
            var upload = new MultipartFormDataContent();
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(definition)), "customFiles", "3-200 Customer List.trdx");
            (await client.PostAsync("/api/companies/reports/manage/uploadcustom", upload)).EnsureSuccessStatusCode();
            // The id is encoded by ReportQueryHelpers.EncodeReportId with the custom flag set,
            // which is the form the viewer and download routes are called with.
            return CalvaTra.Server.Core.Areas.Reports.Services.ReportQueryHelpers.EncodeReportId("3-200 Customer List.trdx", true);
        }

        [Fact]
        public async Task ViewerServiceRendersTheReportForTheScreen()
        {
            var client = await AdminAsync();
            await EnsureCategoryAsync(client, "3", "Sales");
            var id = await UploadCustomerListAsync(client);
            // The viewer page for the encoded id must refer to the viewer service API before that
            // service is called.
            Assert.Contains("/api/reports/viewer", await client.GetStringAsync("/reports/viewer/" + System.Uri.EscapeDataString(id)));

            // Each later request uses ids from the previous JSON answer, so the order is fixed: a
            // client, then an instance of the report with no parameter values, then a PDF
            // document, then its bytes.
            var clientId = JsonDocument.Parse(await (await client.PostAsync("/api/reports/viewer/clients", null)).Content.ReadAsStringAsync()).RootElement.GetProperty("clientId").GetString();
            var instance = await client.PostAsJsonAsync($"/api/reports/viewer/clients/{clientId}/instances", new { report = id, parameterValues = new Dictionary<string, object>() });
            var instanceId = JsonDocument.Parse(await instance.Content.ReadAsStringAsync()).RootElement.GetProperty("instanceId").GetString();
            var document = await client.PostAsJsonAsync($"/api/reports/viewer/clients/{clientId}/instances/{instanceId}/documents", new { format = "PDF" });
            var documentId = JsonDocument.Parse(await document.Content.ReadAsStringAsync()).RootElement.GetProperty("documentId").GetString();
            var pdf = await client.GetByteArrayAsync($"/api/reports/viewer/clients/{clientId}/instances/{instanceId}/documents/{documentId}");

            // Every PDF file starts with the bytes %PDF, so the first four bytes show that a PDF
            // came back.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf.Take(4).ToArray()));
        }

        [Fact]
        public async Task DownloadRendersTheReportFromTheCompanyDatabaseAndLogsIt()
        {
            var client = await AdminAsync();
            await EnsureCategoryAsync(client, "3", "Sales");
            var id = await UploadCustomerListAsync(client);

            // The extension after the encoded id picks the output: .pdf here and .xlsxd in the
            // spreadsheet test.
            var response = await client.GetAsync($"/api/reports/download/{System.Uri.EscapeDataString(id)}.pdf");

            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            Assert.Equal("%PDF", Encoding.ASCII.GetString((await response.Content.ReadAsByteArrayAsync()).Take(4).ToArray()));
            using var db = app.CompanyDb();
            // FirstAsync is used rather than SingleAsync because other tests on the shared
            // database download and log the same report. The entry must carry cramId 3-200 and the
            // signed-in administrator's user name.
            var log = await Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.FirstAsync(db.Set<CalvaTra.DataModels.Reports.Log>(), l => l.ReportId == "3-200 Customer List.trdx");
            Assert.Equal(("3-200", "reports-admin@example.com"), (log.CramId, log.Username));
        }

        [Fact]
        public async Task DownloadRendersAReportWhoseSubReportIsAStoredReportsFile()
        {
            var client = await AdminAsync();
            await EnsureCategoryAsync(client, "3", "Sales");
            // The parent's sub-report points through a UriReportSource at the stored file name
            // 3-301 Sub.trdx, so the render succeeds only if that name is resolved from the
            // uploaded reports.
            var parent = "<Report Name=\"Parent\"><Items><DetailSection Name=\"detail\"><Items><SubReport Name=\"sub\"><ReportSource>" +
                "<UriReportSource Uri=\"3-301 Sub.trdx\" /></ReportSource></SubReport></Items></DetailSection></Items></Report>";
            var upload = new MultipartFormDataContent();
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("<Report Name=\"Sub\" />")), "customFiles", "3-301 Sub.trdx");
            // Both files go up in one multipart request under the same customFiles part name.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(parent)), "customFiles", "3-302 Parent.trdx");
            (await client.PostAsync("/api/companies/reports/manage/uploadcustom", upload)).EnsureSuccessStatusCode();
            var id = CalvaTra.Server.Core.Areas.Reports.Services.ReportQueryHelpers.EncodeReportId("3-302 Parent.trdx", true);

            var response = await client.GetAsync($"/api/reports/download/{System.Uri.EscapeDataString(id)}.pdf");

            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            Assert.Equal("%PDF", Encoding.ASCII.GetString((await response.Content.ReadAsByteArrayAsync()).Take(4).ToArray()));
        }

        [Fact]
        public async Task SpreadsheetDownloadWritesTheDetailRows()
        {
            var client = await AdminAsync();
            await EnsureCategoryAsync(client, "3", "Sales");
            var id = await UploadCustomerListAsync(client);
            using (var db = app.CompanyDb())
            {
                // A customer with a known name is written straight to the company database, so the
                // workbook has at least one expected detail row.
                db.Customer.Add(new CalvaTra.DataModels.Contacts.Customer { Id = "XL1", Name = "Spreadsheet Customer" });
                await db.SaveChangesAsync();
            }

            var response = await client.GetAsync($"/api/reports/download/{System.Uri.EscapeDataString(id)}.xlsxd");

            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            using var workbook = new ClosedXML.Excel.XLWorkbook(await response.Content.ReadAsStreamAsync());
            // Every used cell on the first sheet is read as text, so the check holds wherever the
            // name lands in the sheet.
            var names = workbook.Worksheets.First().CellsUsed().Select(c => c.GetString()).ToList();
            Assert.Contains("Spreadsheet Customer", names);
        }
    }
}
