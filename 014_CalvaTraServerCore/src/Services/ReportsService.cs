/*
 * Stores, categorizes, loads and logs Telerik report definitions, and renders JPEG preview images
 * of them. Uploaded or seeded report files pass through SaveReportWithBytes, which normalizes each
 * package, derives the report's identifiers and inserts or updates it together with a link to its
 * default category. Seeding syncs standard reports with the .trdx files in the application's
 * Reports folder, adding or updating changed files and deleting reports whose file is gone. For
 * previews, GeneratePreviewAsync renders the first page through a stream callback that collects
 * into the shared Streams list, and WritePreviewToFileAsync copies that stream to disk and then
 * clears the list. An instance is therefore not meant to run two previews at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;

using Telerik.Reporting;
using Telerik.Reporting.Processing;


using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Areas.Reports.Models;

using Report = CalvaTra.DataModels.Reports.Report;

namespace CalvaTra.Server.Core.Services
{
    public class ReportsService
    {
        private readonly IServiceProvider serviceProvider;
        private readonly CategoriesService categoriesService;
        private readonly CompaniesService companies;
        private readonly ReportsRepository reportsRepo;
        private readonly ReportListItemMapper listItemMapper;
        private readonly ReportLogsRepository reportLogs;

        /// <summary>
        /// Collects every stream the Telerik renderer asks for through CreateStream;
        /// GeneratePreviewAsync reads from it and CloseStreams empties it, so it carries state
        /// between those calls.
        /// </summary>
        private readonly List<Stream> Streams = new List<Stream>();
        public ReportsService(IServiceProvider serviceProvider, CategoriesService categoriesService, CompaniesService companies,  ReportsRepository reportsRepo, ReportListItemMapper listItemMapper, ReportLogsRepository reportLogs)
        {
            this.serviceProvider = serviceProvider;
            this.categoriesService = categoriesService;
            this.companies = companies;
            this.reportsRepo = reportsRepo;
            this.listItemMapper = listItemMapper;
            this.reportLogs = reportLogs;
        }

        public async Task AddToCategory(string reportId, string categoryId, bool custom)
        {
            var link = new ReportCategory { ReportId = reportId, CategoryId = categoryId, ReportIsCustom = custom };
            await this.reportsRepo.context.ReportCategoryLinks.AddAsync(link);
            await this.reportsRepo.context.SaveChangesAsync();
        }

        /// <summary>
        /// The link is built rather than loaded; EF Core attaches the new entity and marks it
        /// deleted, so the row removed is the one whose key matches the values set here.
        /// </summary>
        public async Task RemoveFromCategory(string reportId, string categoryId, bool custom) 
        {
            var link = new ReportCategory { ReportId = reportId, CategoryId = categoryId, ReportIsCustom = custom };
            this.reportsRepo.context.ReportCategoryLinks.Remove(link);
            await this.reportsRepo.context.SaveChangesAsync();
        }

        /// <summary>
        /// Filters links by both report id and the custom flag, because a standard and a custom
        /// report can share the same id.
        /// </summary>
        public async Task<List<Category>> GetCategoriesByReportIdAsync(string reportId, bool custom)
        {
            var categories = await this.reportsRepo.context.ReportCategoryLinks.Where(l => l.ReportId == reportId)
                .Where(l => l.ReportIsCustom == custom).Select(l => l.Category).ToListAsync();
            return categories;
        }

        public async Task DeleteAsync(string id, bool custom)
        {
            var report = await this.reportsRepo.DeleteAsync(id, custom, true);
        }

        [Obsolete("This method is only provided for use with Telerik's code that doesn't support async operations.")]
        internal Report GetById(string id, bool custom)
        {
            return this.reportsRepo.GetById(id, true, custom);

        }
        public async Task<Report> GetByIdAsync(string id, bool custom)
        {
            var report = await this.reportsRepo.GetByIdAsync(id, true, custom);
            return report;
        }

        public async Task<Report> GetByCramIdAsync(string cramId)
        {
            // Sorting IsCustom descending puts true before false, so when a standard and a custom
            // report share a CramId the custom one is returned.
            var report = await this.reportsRepo.Get(true).Where(r => r.CramId == cramId).OrderByDescending(r => r.IsCustom).FirstOrDefaultAsync();
            return report;
        }

        public async Task<IEnumerable<ReportListItem>> GetActiveReportsAsync()
        {
            // Categories are included so the mapper can fill in category data for each list item;
            // AsNoTracking fits because the entities are only read.
            var reports = await this.reportsRepo.GetActiveOrdered().AsNoTracking().Include(r => r.CategoryLinks).ThenInclude(l => l.Category).Select(r => this.listItemMapper.Map(r)).ToListAsync();
            return reports;
        }

        public async Task LogExecutionAsync(string id, bool custom, Dictionary<string, object> parameters, string userName)
        {
            Report report = await this.GetByIdAsync(id, custom);
            // Copies the name and CramId from the stored report so the log entry keeps them even
            // if the report changes later; the parameters are kept as one JSON string.
            await this.reportLogs.AddAsync(new Log 
            {
                CramId = report.CramId,
                Name = report.Name,
                Parameters = Newtonsoft.Json.JsonConvert.SerializeObject(parameters),
                ReportId = id,
                ReportIsCustom = report.IsCustom,
                Username = userName
            });
        }
        internal async Task UploadAsync(IEnumerable<IFormFile> files, bool asCustom)
        {
            var packager = new ReportPackager();
            if (files != null)
            {
                // Silverlight may generate file names with full path so only the name part is used.
                foreach (var file in files)
                {
                    var contentDisposition = System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition);
                    var fileName = Path.GetFileName(contentDisposition.FileName.ToString().Trim('"'));
                    using (var stream = new MemoryStream())
                    {
                        // The match ignores case, so both .trdx and .TRDX count as XML
                        // definitions. They are converted into the packaged format, and any other
                        // file is copied as is, assuming it is already packaged.
                        if (fileName.EndsWith("trdx", true, null))
                        {
                            packager.Package(await file.ReadAsStringAsync(), stream);
                        }
                        else
                            await file.CopyToAsync(stream);

                        // Uploads are stamped with the current local time, unlike seeding, which
                        // uses the file's last write time.
                        await SaveReportWithBytes(stream.ToArray(), fileName, asCustom, DateTime.Now);
                    }
                }
            }
        }

        public async Task<Report> SaveReportWithBytes(byte[] bytes, string fileName, bool asCustom, DateTime lastWriteTime)
        {
            var packager = new ReportPackager();
            using var sourceStream = new MemoryStream(bytes);

            // Unpacking and repackaging ensures the bytes form a valid report document, stores
            // them in the packager's own output form and gives access to the report's Name.
            var reportDoc = (Telerik.Reporting.Report)packager.UnpackageDocument(sourceStream);
            using var resultStream = new MemoryStream();

            packager.Package(reportDoc, resultStream);

            // The file name becomes the Id. CramId is the first space-separated token of the name,
            // but only if it contains a hyphen: "AR-100 Aging.trdp" gives "AR-100", while
            // "Aging.trdp" gives null. Split always returns at least one element, so the first
            // token is never null.
            Report report = new Report
            {
                Id = fileName,
                CramId = fileName.Split(' ').FirstOrDefault().Contains("-") ? fileName.Split(' ').First() : null,
                Definition = resultStream.ToArray(),
                Name = reportDoc.Name,
                IsCustom = asCustom,
                Updated = lastWriteTime,
                CategoryLinks = new List<ReportCategory>()
            };


            // Make sure report is in default category
            var link = new ReportCategory { CategoryId = (await this.categoriesService.GetDefaultCategory(report))?.Id, ReportId = report.Id, ReportIsCustom = asCustom, IsCustom = false };

            // avoid performing an insert if the report exists
            var existing = await this.reportsRepo.Get(true).Where(r => r.Id == report.Id).Where(r => r.IsCustom == report.IsCustom).Include(r => r.CategoryLinks).FirstOrDefaultAsync();
            // If the report already exists, it is updated in place. The default-category link is
            // added only when no link matches on all four fields, which keeps a repeated upload
            // from creating a duplicate link.
            if (existing != null)
            {
                // add to default category if data exists
                if (existing.CategoryLinks.Where(l => l.CategoryId == link.CategoryId).Where(l => l.IsCustom == link.IsCustom).Where(l => l.ReportId == link.ReportId).Where(l => l.ReportIsCustom == link.ReportIsCustom).FirstOrDefault() == null)
                {
                    // The link is added to both the context and the loaded navigation collection,
                    // so the tracked graph and the database agree after saving.
                    this.reportsRepo.context.ReportCategoryLinks.Add(link);
                    existing.CategoryLinks.Add(link);
                }

                // Update Cram ID
                if (String.IsNullOrWhiteSpace(existing.CramId))
                {
                    // An existing CramId is kept; one derived from the file name only fills a
                    // blank value.
                    existing.CramId = report.CramId;
                }

                // Update changed stuff
                existing.Definition = report.Definition;
                existing.Name = report.Name;
                existing.Updated = report.Updated;

                await this.reportsRepo.SaveChangesAsync();
            }
            else
            {
                // For a new report, the link joins the report's collection before the insert, so
                // both are written together.
                if (link != null)
                {
                    this.reportsRepo.context.ReportCategoryLinks.Add(link);
                    report.CategoryLinks.Add(link);
                }
                var result = await this.reportsRepo.AddAsync(report);
            }

            return report;
        }

        // This method only exists as a convenient way to seed reports when first setting up a company
        public async Task<List<(string Report, string Error)>> SeedReportsAsync()
        {
            // Only the top level of the Reports folder under the application base directory is
            // scanned.
            var trdxFiles = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Reports"), "*.trdx", SearchOption.TopDirectoryOnly);
            var errors = new List<(string, string)>();

            // This snapshot of the standard reports is taken before any changes, so the deletion
            // pass below checks only reports that existed when seeding began.
            var existingReports = await this.reportsRepo.Get(true).Where(r => r.IsCustom == false).Select(r => new { r.Id, r.Updated }).ToListAsync();
            foreach (var path in trdxFiles)
            {
                var info = new FileInfo(path);
                // Each file is handled on its own: a failure is recorded with the file name and
                // the loop moves on instead of stopping the seed.
                try
                {
                    // Skip reports that are already up to date
                    if (existingReports.Any(r => r.Id == info.Name && long.Parse(r.Updated.ToString("yyyyMMddHHmmss")) >= long.Parse(info.LastWriteTime.ToString("yyyyMMddHHmmss"))))
                        continue;

                    using FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                    using var ms = new MemoryStream();

                    Telerik.Reporting.ReportPackager packager = new Telerik.Reporting.ReportPackager();
                    // The .trdx file is XML text, so it is read as a string and packaged before
                    // being saved like any other upload.
                    packager.Package(await new StreamReader(file).ReadToEndAsync(), ms);

                    await this.SaveReportWithBytes(ms.ToArray(), info.Name, false, info.LastWriteTime);
                }
                catch (Exception ex)
                {
                    errors.Add((info.Name, ex.Message));
                }
            }

            foreach (var report in existingReports)
            {
                try
                {
                    // A standard report is deleted when no scanned file path ends with its Id,
                    // meaning its source file has been removed from the folder.
                    if (trdxFiles.FirstOrDefault(f => f.EndsWith(report.Id)) == null)
                        await this.reportsRepo.DeleteAsync(report.Id, false, true);
                }
                catch (Exception ex)
                {
                    errors.Add((report.Id, ex.Message));
                }
            }

            return errors;
        }

        public async Task<Report> UpdateAsync(Report report, bool custom, string companyId)
        {
            // A preview is only rendered for reports with default parameters, because
            // GeneratePreviewAsync builds the render parameters from them.
            // The preview reads the stored report, so the report is saved first.
            var updated = await this.reportsRepo.UpdateAsync(report, true, false);
            if (!string.IsNullOrEmpty(report.DefaultParameters))
            {
                // Generate preview image
                await this.WritePreviewToFileAsync(report.Id, companyId, custom);
            }
            return updated;
        }

        public async Task<List<Parameter>> GetStandardParametersAsync(HttpRequest request)
        {
            var companyName = await this.companies.GetCompanyNameFromRequestAsync(request);
            var companyId = request.GetCompanyId();
            // Gives the reports the company's display name and a "server" value in the custom URI
            // scheme, built from the request host, the company id and the request scheme.
            return new List<Parameter>() { new Telerik.Reporting.Parameter("companyName", companyName), new Telerik.Reporting.Parameter("server", String.Format("solmeren-calvatra://{0}/{1}?scheme={2}", request.Host, companyId, request.Scheme)) };
        }


        /// <summary>
        /// Lazy iterator: each value is translated when the sequence is enumerated, so date tokens
        /// resolve against the clock at that moment.
        /// </summary>
        public IEnumerable<Parameter> TranslateParameterTokens(Dictionary<string, string> parameters)
        {
            foreach (var d in parameters)
            {
                yield return new Parameter(d.Key, TranslateValue(d.Value));
            }
        }

        /// <summary>
        /// Double quotes are escaped first. The value is then lowercased and matched against the
        /// known date tokens, where 0 means the current period and -1 the previous one. A match
        /// returns that date in the current culture's short date format; any other value is
        /// returned escaped but not lowercased.
        /// </summary>
        static string TranslateValue(string value)
        {
            if (value.Contains('"'))
            {
                value = value.Replace("\"", "\\\"");
            }

            return (value.ToLower()) switch
            {
                "startofmonth" => DateTimeExtensions.StartOfMonth(DateTime.Now, 0).ToShortDateString(),
                "startoflastmonth" => DateTimeExtensions.StartOfMonth(DateTime.Now, -1).ToShortDateString(),
                "startoflastweek" => DateTimeExtensions.StartOfWeek(DateTime.Now, -1).ToShortDateString(),
                "startoflastyear" => DateTimeExtensions.StartOfYear(DateTime.Now, -1).ToShortDateString(),
                "startofweek" => DateTimeExtensions.StartOfWeek(DateTime.Now, 0).ToShortDateString(),
                "startofyear" => DateTimeExtensions.StartOfYear(DateTime.Now, 0).ToShortDateString(),
                "endofmonth" => DateTimeExtensions.EndOfMonth(DateTime.Now, 0).ToShortDateString(),
                "endoflastmonth" => DateTimeExtensions.EndOfMonth(DateTime.Now, -1).ToShortDateString(),
                "endoflastweek" => DateTimeExtensions.EndOfWeek(DateTime.Now, -1).ToShortDateString(),
                "endoflastyear" => DateTimeExtensions.EndOfYear(DateTime.Now, -1).ToShortDateString(),
                "endofweek" => DateTimeExtensions.EndOfWeek(DateTime.Now, 0).ToShortDateString(),
                "endofyear" => DateTimeExtensions.EndOfYear(DateTime.Now, 0).ToShortDateString(),
                _ => value,
            };
        }
        public async Task WritePreviewToFileAsync(string reportId, string companyId, bool custom)
        {
            var (stream, name) = await this.GeneratePreviewAsync(reportId, companyId, custom);
            if (stream != null)
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wwwroot", "images", "reports");
                // The file name is the preview name in lowercase with spaces turned into
                // underscores: "Sales Summary - C1" becomes "sales_summary_-_c1.jpg".
                // FileMode.Create replaces any earlier preview with the same name.
                var file = Path.Combine(path, name.ToLower().Replace(" ", "_") + ".jpg");
                Directory.CreateDirectory(path);
                using (var fs = new FileStream(file, FileMode.Create))
                {
                    // The renderer leaves the stream positioned at its end, so it is rewound
                    // before copying; otherwise nothing would be written.
                    stream.Position = 0;
                    await stream.CopyToAsync(fs);
                    // Disposes every rendered stream and empties the list, so the next preview's
                    // first stream is the one just rendered.
                    CloseStreams();
                }
            }
        }
        public async Task<(Stream Stream, string Name)> GeneratePreviewAsync(string reportId, string companyId, bool custom)
        {
            var dbReport = await this.reportsRepo.GetByIdAsync(reportId, true, custom);
            var reportProcessor = new ReportProcessor();

            // The resolver is taken from a new scope rather than from this service's own
            // dependencies.
            var provider = this.serviceProvider.CreateScope().ServiceProvider.GetRequiredService<SOLMERENReportResolver>();

            var reportSource = await provider.ResolveAsync(reportId, custom);

            // DefaultParameters is read as a query string. After trimming spaces and '&', each
            // pair is split on '=', with the key as the text before the first '=' and the value as
            // the text after the last one. "from=startofmonth&to=endofmonth" gives
            // from→startofmonth and to→endofmonth. A repeated key makes ToDictionary throw, and
            // this happens before the try block.
            var dic = dbReport.DefaultParameters.Trim(' ').Trim('&').Split("&").ToDictionary(p => p.Split("=").First(), p => p.Split("=").Last());

            reportSource.Parameters.AddRange(this.TranslateParameterTokens(dic));

            // Renders only page one as a JPEG at 50 DPI, which is enough for a thumbnail.
            var deviceInfo = new Hashtable
            {
                { "OutputFormat", "JPEG" },
                { "StartPage", 1 },
                { "EndPage", 1 },
                { "DpiX", 50 },
                { "DpiY", 50 }
            };

            try
            {
                // The renderer calls CreateStream for each output stream it needs. On success, the
                // first collected stream is paired with a name made from the report name and
                // company id.
                var success = reportProcessor.RenderReport("IMAGE", reportSource, deviceInfo, CreateStream, out string extension);
                if (success)
                {
                    var name = dbReport.Name + " - " + companyId;
                    return (this.Streams.FirstOrDefault(), name);
                }

                // On an unsuccessful render, the Name slot carries the extension returned by the
                // renderer, and the stream is null.
                return (null, extension);
            }
            catch(Exception ex)
            {
                // Any exception during rendering is turned into (null, null), so the caller writes
                // nothing.
                return (null, null);
            }
        }
        private void CloseStreams()
        {
            foreach (Stream stream in Streams)
            {
                stream.Close();
            }
            Streams.Clear();
        }
        /// <summary>
        /// Returns a fresh memory stream for the renderer to fill and keeps it in Streams, so the
        /// caller can read it after rendering and dispose of it later.
        /// </summary>
        private Stream CreateStream(string name, string extension, System.Text.Encoding encoding, string mimeType)
        {
            var ms = new MemoryStream();
            Streams.Add(ms);
            return ms;
        }
    }
}
