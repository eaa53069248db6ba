/*
 * Serves the report viewer's REST calls through ReportsControllerBase. Requests must authenticate
 * with one of the two named schemes. Before a viewer instance is created, it adds a "Reports"
 * policy check for the request's company and an execution log.
 */
using System;
using System.Net;
using System.Net.Mail;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CalvaTra.DataModels.Reports;
using Telerik.Reporting.Services;
using Telerik.Reporting.Services.AspNetCore;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using CalvaTra.Server.Core.Areas.Reports.Services;

namespace CalvaTra.Server.Core.Areas.Reports.Controllers
{
	[Area("Reports")]
	[Route("api/[area]/[controller]")]
	[Authorize(AuthenticationSchemes = "AuthedRedirect,Identity.Application")]
	public class ViewerController : ReportsControllerBase
	{
		private readonly IAuthorizationService authorizationService;
		private readonly ReportsService reportsService;

		public ViewerController(IReportServiceConfiguration reportServiceConfiguration, ReportsService reportsService, IAuthorizationService authorizationService) : base(reportServiceConfiguration)
		{
			this.authorizationService = authorizationService;
			this.reportsService = reportsService;
		}

		public override IActionResult CreateInstance(string clientID, [FromBody] ClientReportSource reportSource)
		{
			// The client sends the encoded id; decoding reads it but leaves reportSource.Report
			// unchanged.
			ReportId reportId = reportSource.Report.DecodeReportId(true);

			// The policy check is awaited synchronously through Result, and a refusal returns 401
			// before anything is logged.
			if(!this.authorizationService.AuthorizeAsync(User, new ReportAuth {ReportId = reportId.Id, CompanyId = Request.GetCompanyId()}, "Reports").Result.Succeeded)
			{
				return Unauthorized();
			}

			// The unescaped report string is written back so the base class receives it without
			// percent-escapes.
			reportSource.Report = Uri.UnescapeDataString(reportSource.Report);

			// The log uses the parameter values sent by the client, and Wait blocks until it is
			// written, before the instance is created.
			reportsService.LogExecutionAsync(reportId.Id, reportId.Custom, reportSource.ParameterValues, User.Identity.Name).Wait();

			return base.CreateInstance(clientID, reportSource);
		}
		
		/// <summary>
		/// Passes straight to the base class, with no report check of its own.
		/// </summary>
		public override IActionResult GetParameters(string clientID, [FromBody] ClientReportSource reportSource)
		{
			return base.GetParameters(clientID, reportSource);
		}
	}
}
