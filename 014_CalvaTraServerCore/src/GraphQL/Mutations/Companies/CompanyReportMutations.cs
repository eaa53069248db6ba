/*
 * Exposes GraphQL mutations that let a company administrator manage report categories, report
 * stylesheets and reports, and start seeding and permission migration. Every mutation requires the
 * "CompanyAdmin" policy. Methods that change rows directly each create their own context from
 * CompanyDbFactory, load the row by Id, change it and save. Uploads and seeding are handed to
 * StylesheetsService, ReportsService or SOLMERENUsersService. No state is shared between calls.
 */
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Reports.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.DataModels.Reports;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Users.Services;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies
{
    /// <summary>
    /// Adds these resolvers to the existing Mutations root type instead of declaring a type of its
    /// own, so each public method becomes a field on the schema's mutation type.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class CompanyReportMutations
    {
        /// <summary>
        /// A missing Id is reported as Result(false) rather than thrown, so callers can tell "not
        /// found" apart from success. The stylesheet and report deletes below follow the same
        /// pattern.
        /// </summary>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportCategoryDeleteAsync([Service] CompanyDbFactory factory, string id)
        {
            // A new context is made for each call, so nothing is cached between mutations. The
            // lookup and the removal use the same context, so the entity removed is the one that
            // context is tracking.
            var context = factory.CreateDbContext();
            var category = await context.ReportCategories.FirstOrDefaultAsync(c => c.Id == id);

            if (category == null)
            {
                return new Result(false);
            }

            context.Remove(category);
            await context.SaveChangesAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Category> ReportCategoryAddAsync([Service] CompanyDbFactory factory, string name, string notes, bool isCustom, string parentPolicyId)
        {
            var context = factory.CreateDbContext();

            // The Id is a new Guid string made on the server, so callers cannot choose it. Added
            // and Updated are both taken from the local server clock at creation.
            var category = new Category
            {
                Id = Guid.NewGuid().ToString(),
                Name = name,
                IsCustom = isCustom,
                Added = DateTime.Now,
                Updated = DateTime.Now,
                Notes = notes,
                ParentPolicyId = parentPolicyId
            };

            await context.AddAsync(category);

            await context.SaveChangesAsync();

            return category;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Category> ReportCategoryUpdateAsync([Service] CompanyDbFactory factory, string id, string name, string notes, bool isCustom, string parentPolicyId)
        {
            var context = factory.CreateDbContext();
            // The category is found by Id alone. Updated is not changed here, so it keeps the
            // value set when the category was added.
            var reportCategory = await context.ReportCategories.FirstOrDefaultAsync(c => c.Id == id);

            reportCategory.Name = name;
            reportCategory.Notes = notes;
            reportCategory.IsCustom = isCustom;
            reportCategory.ParentPolicyId = parentPolicyId;

            await context.SaveChangesAsync();

            return reportCategory;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Stylesheet> ReportStylesheetUploadAsync([GraphQLType(typeof(NonNullType<UploadType>))] IFile file, [Service] StylesheetsService stylesheetsService, bool isCustom)
        {
            using var ms = new MemoryStream();
            // The whole upload is buffered in memory because the service takes a byte array. The
            // file name is passed along with the bytes.
            await file.OpenReadStream().CopyToAsync(ms);

            var stylesheet = await stylesheetsService.UploadAsync(ms.ToArray(), file.Name, isCustom);

            return stylesheet;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportStylesheetDeleteAsync([Service] CompanyDbFactory factory, string id)
        {
            var context = factory.CreateDbContext();
            var stylesheet = await context.ReportStylesheets.FirstOrDefaultAsync(c => c.Id == id);

            if (stylesheet == null)
            {
                return new Result(false);
            }

            context.Remove(stylesheet);
            await context.SaveChangesAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportStylesheetImportAsync([Service] StylesheetsService stylesheetsService)
        {
            await stylesheetsService.SeedStylesheetsAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Report> ReportUploadAsync([GraphQLType(typeof(NonNullType<UploadType>))] IFile file, [Service] ReportsService reportsService, bool isCustom)
        {
            // Telerik's ReportPackager writes a packaged form of the uploaded report definition
            // into the memory stream. The bytes that get saved are this package, not the raw
            // upload.
            var reportPackager = new Telerik.Reporting.ReportPackager();

            using var ms = new MemoryStream();

            // The uploaded stream is read to the end as text before packaging, so the upload is
            // treated as a text report definition.
            reportPackager.Package(new StreamReader(file.OpenReadStream()).ReadToEnd(), ms);

            //
            // Now save the report in the database.
            //

            return await reportsService.SaveReportWithBytes(ms.ToArray(), file.Name, isCustom, DateTime.Now);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportDeleteAsync([Service] CompanyDbFactory factory, string id)
        {
            var context = factory.CreateDbContext();
            var report = await context.Reports.FirstOrDefaultAsync(c => c.Id == id);

            if (report == null)
            {
                return new Result(false);
            }

            context.Remove(report);
            await context.SaveChangesAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Report> ReportUpdateAsync([Service] CompanyDbFactory factory, string id, bool isCustom, ReportInput report)
        {
            var context = factory.CreateDbContext();
            // The lookup filters on both isCustom and Id, so a report whose IsCustom differs from
            // the argument is not matched. CategoryLinks are loaded eagerly because both loops
            // below compare against them.
            var existingReport = await context.Reports.Where(r => r.IsCustom == isCustom).Include(r => r.CategoryLinks).FirstOrDefaultAsync(c => c.Id == id);

            // Scalar fields are overwritten with the input values as given. The input's Id and
            // IsCustom are not copied.
            existingReport.Name = report.Name;
            existingReport.Notes = report.Notes;
            existingReport.DefaultParameters = report.DefaultParameters;
            existingReport.CramId = report.CramId;
            existingReport.PrintChannelId = report.PrintChannelId;

            // Remove links that are no longer in the report
            foreach (var existing in existingReport.CategoryLinks)
            {
                // Links are matched on the pair CategoryId and IsCustom. Example: with stored
                // links (A, false) and (B, false) and input (B, false) and (C, true), (A, false)
                // is removed, (B, false) is kept and (C, true) is added below. All of these
                // changes are saved together by one SaveChangesAsync.
                if (!report.CategoryLinks.Any(l => l.CategoryId == existing.CategoryId && l.IsCustom == existing.IsCustom))
                {
                    context.Remove(existing);
                }
            }

            // Add new links
            foreach (var link in report.CategoryLinks)
            {
                if (!existingReport.CategoryLinks.Any(l => l.CategoryId == link.CategoryId && l.IsCustom == link.IsCustom))
                {
                    // The new link row takes ReportId and ReportIsCustom from the input link, not
                    // from the id argument.
                    await context.AddAsync(new ReportCategory
                    {
                        CategoryId = link.CategoryId,
                        ReportId = link.ReportId,
                        IsCustom = link.IsCustom,
                        ReportIsCustom = link.ReportIsCustom
                    });
                }
            }

            await context.SaveChangesAsync();

            return existingReport;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportImportAsync([Service] ReportsService reportsService)
        {
            await reportsService.SeedReportsAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportsMigrateAuthAsync(
            [Service] SOLMERENUsersService solmerenUsersService,
            [Service] IHttpContextAccessor accessor)
        {
            // The company Id is read from the current HTTP request, so the migration runs for the
            // caller's company.
            await solmerenUsersService.MigrateUserReportPermissions(accessor.HttpContext.Request.GetCompanyId());

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<CompanyStylesheetPreference> CompanyStylesheetPreferenceUpdate(
            [Service] CompanyDbFactory factory, [Service] IHttpContextAccessor accessor,
            string stylesheetId)
        {
            var context = factory.CreateDbContext();
            // The stylesheet preference is stored on the SystemSetup row whose Id is "#".
            var systemSetup = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
            systemSetup.ReportStylesheetId = stylesheetId;
            await context.SaveChangesAsync();

            // Return the model needed for the GraphQL system to protect sensitive information
            return new CompanyStylesheetPreference
            {
                CompanyId = accessor.HttpContext.Request.GetCompanyId(),
                StylesheetId = stylesheetId
            };
        }
    }
}
