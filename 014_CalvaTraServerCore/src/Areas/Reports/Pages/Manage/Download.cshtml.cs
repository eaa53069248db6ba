/*
 * Exports a stored report's definition as a .trdx XML file. The record is looked up by id and
 * custom flag, and its packaged definition is unpacked with ReportPackager. It is then serialized
 * with ReportXmlSerializer into a memory stream that is returned as the download.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Telerik.Reporting;
using Telerik.Reporting.XmlSerialization;
using CalvaTra.Server.Core.Services;

namespace CalvaTra.Server.Core.Areas.Reports.Pages.Manage
{
	public class DownloadModel : PageModel
	{
		private ReportsService reportsService;

		public DownloadModel(ReportsService reportsService)
		{
			this.reportsService = reportsService;
		}

		public async Task<IActionResult> OnGetAsync(string id, bool custom)
		{
			CalvaTra.DataModels.Reports.Report reportRecord = await reportsService.GetByIdAsync(id, custom);
			// An unknown id or custom flag returns 404 before any unpacking.
			if (reportRecord == null)
				return NotFound();

			ReportPackager reportPackager = new ReportPackager();
			var report = reportPackager.Unpackage(new MemoryStream(reportRecord.Definition));
			var xmlSerializer = new Telerik.Reporting.XmlSerialization.ReportXmlSerializer();
			MemoryStream stream = new MemoryStream();
			xmlSerializer.Serialize(stream, report);
			await stream.FlushAsync();
			// The stream is rewound after serializing; without this, the response would start at
			// the end and send no bytes.
			stream.Position = 0;

			// The file name is "CramId Name.trdx" trimmed, so a null CramId gives "Name.trdx"
			// rather than a leading space.
			return new FileStreamResult(stream, "application/octet-stream")
			{
				FileDownloadName = $"{reportRecord.CramId} {reportRecord.Name}.trdx".Trim()
			};
		}
	}
}
