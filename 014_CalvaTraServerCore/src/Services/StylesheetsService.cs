/*
 * Manages report stylesheets stored as byte blobs: it picks the one reports use, and lists,
 * uploads, seeds, updates and deletes them. Most calls pass through to the injected
 * StylesheetsRepository, while a few query its context or CompanyDbContext directly. The report
 * stylesheet choice reads the SystemSetup row whose Id starts with "#": its ReportStylesheetId
 * wins, and otherwise the first stylesheet ordered by Name is used. Uploads and seeding set a
 * stylesheet's Name to the file name without its last extension.
 */
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Services
{
	public class StylesheetsService
	{
		private readonly CompanyDbContext companyDbContext;
		/// <summary>
		/// Holds the stylesheet repository despite its name; its context property is also used for
		/// direct ReportStylesheets queries.
		/// </summary>
		private readonly StylesheetsRepository stylesheetsService;
		private readonly StylesheetListItemMapper listItemMapper;

		public StylesheetsService(CompanyDbContext companyDbContext, StylesheetsRepository customStylesheets, StylesheetListItemMapper listItemMapper)
		{
			this.companyDbContext = companyDbContext;
			this.listItemMapper = listItemMapper;
			this.stylesheetsService = customStylesheets;
		}

		public async Task DeleteAsync(String id)
		{
			await this.stylesheetsService.DeleteAsync(id);
			return;
		}

		/// <summary>
		/// DO NOT USE!
		/// 
		/// Used by telerik for the reports. It doesn't support awaits and there is no simple way to wait for an async call.
		/// </summary>
		/// <returns></returns>
		[Obsolete("This method is only provided for use with Telerik's code that doesn't support async operations.")]
		internal Stylesheet GetReportStylesheet()
		{
			// Blocking counterpart of GetReportsStylesheetId plus GetReportStylesheetAsync, with
			// one difference: here the fallback to the first stylesheet by Name happens when the
			// lookup by the configured id yields null, while the async path falls back only when
			// the configured id is blank.
			var systemSetup = companyDbContext.SystemSetup.FirstOrDefault(r => r.Id.StartsWith("#"));

			var result = stylesheetsService.GetById(systemSetup.ReportStylesheetId);
			if (result != null) {
				return result;
			}

			var stylesheet = stylesheetsService.context.ReportStylesheets.OrderBy(s => s.Name).FirstOrDefault();

			return stylesheet;
		}

		public async Task<Stylesheet> GetReportStylesheetAsync()
		{
			// A blank setting resolves to the first stylesheet by Name, but a configured id with
			// no matching row is passed through unchanged.
			var result = await this.stylesheetsService.GetByIdAsync(await GetReportsStylesheetId());

			return result;
		}

		public async Task<String> GetReportsStylesheetId()
		{
			var systemSetup = await companyDbContext.SystemSetup.Where(r => r.Id.StartsWith("#")).FirstOrDefaultAsync();

			// Whitespace-only ids count as unset; with no stylesheets at all the fallback yields
			// null.
			if (!String.IsNullOrWhiteSpace(systemSetup.ReportStylesheetId)) {
				return systemSetup.ReportStylesheetId;
			}

			var firstStylesheetId = await stylesheetsService.context.ReportStylesheets.OrderBy(s => s.Name).Select(s => s.Id).FirstOrDefaultAsync();

			return firstStylesheetId;
		}

		/// <summary>
		/// Returns the systemSetup record to comply with the legacy behavior
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public async Task<String> SetReportsStylesheetId(String id)
		{
			var systemSetup = await companyDbContext.SystemSetup.Where(r => r.Id.StartsWith("#")).FirstOrDefaultAsync();
			// Saved at once; any id, including null, is stored as given.
			systemSetup.ReportStylesheetId = id;
			await companyDbContext.SaveChangesAsync();

			return systemSetup.ReportStylesheetId;
		}

		public async Task<Stylesheet> GetByIdAsync(String id)
		{
			var result = await this.stylesheetsService.GetByIdAsync(id);

			return result;
		}

		public async Task<IEnumerable<StylesheetListItem>> GetActiveStylesheetsAsync()
		{
			// The repository's ordering is replaced by Name order, and the mapper turns each row
			// into a list item in the query's final projection.
			var result = await this.stylesheetsService.GetActiveOrdered().OrderBy(s => s.Name).Select(s => this.listItemMapper.Map(s)).ToListAsync();

			return result;
		}

		/// <summary>
		/// Upload 1 string
		/// </summary>
		/// <param name="text"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		internal async Task UploadAsync(String text, String fileName, Boolean asCustom)
		{
			// The text is stored as UTF-8 bytes; fileName must contain a '.', since LastIndexOf
			// returning -1 makes Substring throw, and "styles.dark.xml" becomes "styles.dark".
			await stylesheetsService.AddAsync(new Stylesheet() {
				IsCustom = asCustom,
				Styles = Encoding.UTF8.GetBytes(text),
				Name = fileName.Substring(0, fileName.LastIndexOf('.'))
			});
		}

		/// <summary>
		/// Upload 1 file already in byte[] format.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="fileName"></param>
		/// <param name="asCustom"></param>
		/// <returns></returns>
		internal async Task<Stylesheet> UploadAsync(Byte[] data, String fileName, Boolean asCustom)
		{
			// Both timestamps use local time, and the same instance handed to AddAsync is
			// returned.
			var stylesheetRecord = new Stylesheet() {
				IsCustom = asCustom,
				Styles = data,
				Name = fileName.Substring(0, fileName.LastIndexOf('.')),
				Added = DateTime.Now,
				Updated = DateTime.Now
			};

			await stylesheetsService.AddAsync(stylesheetRecord);

			return stylesheetRecord;
		}

		/// <summary>
		/// Upload multiple files via IFormFile
		/// </summary>
		/// <param name="files"></param>
		/// <returns></returns>
		internal async Task UploadAsync(IEnumerable<IFormFile> files, Boolean asCustom)
		{
			if (files != null) {
				foreach (var file in files) {
					// The name comes from the Content-Disposition header: quotes are trimmed and
					// Path.GetFileName drops any directory part, so filename="x/dark.xml" gives
					// Name "dark".
					ContentDispositionHeaderValue contentDisposition = ContentDispositionHeaderValue.Parse(file.ContentDisposition);
					String fileName = Path.GetFileName(contentDisposition.FileName.ToString().Trim('"'));

					using var stream = new MemoryStream();
					await file.CopyToAsync(stream);
					// autoSave: false defers writing, so every file is saved together by the
					// single SaveChangesAsync below, which also runs when files is null.
					await stylesheetsService.AddAsync(new Stylesheet() {
						IsCustom = asCustom,
						Styles = stream.ToArray(),
						Name = fileName.Substring(0, fileName.LastIndexOf('.'))
					}, autoSave: false);
				}

			}
			await stylesheetsService.SaveChangesAsync();
		}

		public async Task SeedStylesheetsAsync()
		{
			// Only top-level *.xml files under Reports/Styles beside the application binaries are
			// read.
			var dir = Path.Combine(AppContext.BaseDirectory, Path.Combine("Reports/Styles"));
			var stylesheetFiles = Directory.GetFiles(dir, "*.xml", SearchOption.TopDirectoryOnly);

			foreach (var file in stylesheetFiles) {
				var fileInfo = new FileInfo(file);

				var stream = new FileStream(file, FileMode.Open, FileAccess.Read);

				var fileName = Path.GetFileName(fileInfo.Name.ToString());
				String name = fileName.Substring(0, fileName.LastIndexOf('.'));

				using var memstream = new MemoryStream();
				await stream.CopyToAsync(memstream);

				// Upserts by Name: a new file becomes a non-custom stylesheet, while an existing
				// row keeps its other fields, including IsCustom, and gets new Styles and Updated.
				var existingScriptConfig = await stylesheetsService.context.ReportStylesheets.FirstOrDefaultAsync(s => s.Name == name);

				if(existingScriptConfig == null) {
					await stylesheetsService.AddAsync(new Stylesheet() {
						IsCustom = false,
						Styles = memstream.ToArray(),
						Name = name,
						Added = DateTime.Now,
						Updated = DateTime.Now
					});
				} else {
					existingScriptConfig.Styles = memstream.ToArray();
					existingScriptConfig.Updated = DateTime.Now;
					await stylesheetsService.UpdateAsync(existingScriptConfig, updateBasedOnId: false);
				}
			}
		}

		public async Task<Stylesheet> UpdateAsync(Stylesheet Stylesheet)
		{
			var stylesheet = await this.stylesheetsService.UpdateAsync(Stylesheet, updateBasedOnId: false);

			return stylesheet;
		}

	}
}
