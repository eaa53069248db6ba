/*
 * Renders a stored report on request and returns it as a file download. The route carries an
 * encoded report id and a format name. The id is decoded and checked against the request's company
 * under the "Reports" policy. It is then resolved to a report source, which gets standard
 * parameters and then the query-string parameters. The report is rendered with a ReportProcessor,
 * the run is logged with every parameter it used, and the rendered bytes go back as an
 * octet-stream file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CalvaTra.DataModels.Reports;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Telerik.Reporting.XmlSerialization;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using CalvaTra.Server.Core.Areas.Reports.Services;

namespace CalvaTra.Server.Core.Areas.Reports.Controllers
{
	[Area("reports")]
	[Route("api/[area]/[controller]")]
	[ApiController]
	public class DownloadController : ControllerBase
	{
		private readonly IAuthorizationService authorizationService;
		private readonly CompaniesService companies;
		private readonly SOLMERENReportResolver reportResolver;
		private readonly ReportsService reportsService;

		public DownloadController(CompaniesService companies, SOLMERENReportResolver reportResolver, ReportsService reportsService, IAuthorizationService authorizationService)
		{
			this.authorizationService = authorizationService;
			this.companies = companies;
			this.reportResolver = reportResolver;
			this.reportsService = reportsService;
		}

		// Render the report in the requested format and return it as a download.
		[HttpGet("{id}.{fileType}")]
		public async Task<IActionResult> GetPDFAsync(string id, string fileType)
		{
			// The id arrives URL-escaped, so DecodeReportId(true) unescapes it before the base64
			// and JSON decode; a malformed id throws here, before any check runs.
			ReportId reportId = id.DecodeReportId(true);

			ReportProcessor reportProcessor = new ReportProcessor();

			// Authorization comes before resolving the report, so nothing is loaded for a caller
			// who fails the "Reports" policy.
			AuthorizationResult authed = await authorizationService.AuthorizeAsync(User, new ReportAuth { ReportId = reportId.Id, CompanyId = Request.GetCompanyId()}, "Reports");
			if (!authed.Succeeded)
			{
				return Unauthorized();
			}
			ReportSource reportSource = await reportResolver.ResolveAsync(reportId.Id, reportId.Custom);

			// Add standard parameters
			ParameterCollection parameters = reportSource.Parameters;
			// Standard parameters are appended before the query-string ones below, and those take
			// only the first value of each repeated query key.
			List<Parameter> standardParameters = await reportsService.GetStandardParametersAsync(Request);
			parameters.AddRange(standardParameters);

			// Add custom parameters from request
			reportSource.Parameters.AddRange(reportsService.TranslateParameterTokens(
				Request.Query.ToDictionary(
					q => q.Key,
					q => q.Value.FirstOrDefault())));

			// "xlsxd" in any case is rendered with the "EXCEL" extension; every other format is
			// just upper-cased, so "pdf" becomes "PDF".
			RenderingResult renderingResult = reportProcessor.RenderReport(fileType.ToUpper() == "XLSXD" ? "EXCEL" : fileType.ToUpper(), reportSource, null);

			// Logging runs only after a successful render and records the standard and query
			// parameters together; two parameters with the same name make ToDictionary throw.
			await reportsService.LogExecutionAsync(reportId.Id, reportId.Custom, reportSource.Parameters.ToDictionary(p => p.Name, p => p.Value), User.Identity.Name);

			// The download name is DocumentName.Extension with the outer whitespace trimmed.
			MemoryStream ms = new MemoryStream(renderingResult.DocumentBytes);
			return new FileStreamResult(ms, "application/octet-stream")
			{
				FileDownloadName = $"{renderingResult.DocumentName}.{renderingResult.Extension}".Trim()
			};
		}
	}
}
