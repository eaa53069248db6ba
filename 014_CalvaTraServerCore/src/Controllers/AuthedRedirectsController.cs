/*
 * Exposes endpoints, each requiring the "LegacyServer" authentication scheme, that register a
 * short-lived redirect and return where to follow it. Every action first resolves the calling
 * company from the request and answers 400 if none is found. It then builds a target URL, passes
 * it with the body's username, the company id and optional data to redirectService.Add, and
 * replies with the stored expiry. The reply's Url is an absolute URL on the current host that
 * points at the new redirect's id. Report redirects also pass the "Reports" authorization policy
 * first, and "rest" output attaches a print channel and parameter values as data.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using System.Collections.Generic;
using System.Linq;
using Telerik.Reporting;
using Microsoft.AspNetCore.Http;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Report = CalvaTra.DataModels.Reports.Report;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class AuthedRedirectsController : ControllerBase
    {
        /// <summary>
        /// Services injected per request; only the report and user actions use reportsService,
        /// authorizationService, companyDb and userManager.
        /// </summary>
        private readonly CompaniesService companiesService;
        private readonly AuthedRedirectsService redirectService;
        private readonly ReportsService reportsService;
        private readonly IAuthorizationService authorizationService;
        private readonly CompanyDbContext companyDb;
        private readonly UserManager<User> userManager;

        public AuthedRedirectsController(
            IAuthorizationService authorizationService,
            CompaniesService companiesService,
            CompanyDbContext companyDb,
            AuthedRedirectsService redirectService,
            ReportsService reportsService,
            UserManager<User> userManager
        )
        {
            this.authorizationService = authorizationService;
            this.companiesService = companiesService;
            this.redirectService = redirectService;
            this.reportsService = reportsService;
            this.companyDb = companyDb;
            this.userManager = userManager;
        }

        [HttpPost]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> CreateRedirect([FromBody] AuthedRedirectRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            // When Api is true the redirect carries a non-null empty object as its data; otherwise
            // it carries null.
            object data = request.Api ? new object() : null;

            var redirect = redirectService.Add(request.Url, request.Username, companyId, data);

            return Ok(new AuthedRedirectResponse { Expires = redirect.Expires, Url = RedirectUrl(redirect) });
        }

        private IActionResult CompanyNotFoundOnLegacyServer()
        {
            // Reports the CompanyNumber and LegacyServerNumber request headers that failed to
            // resolve to a company.
            return BadRequest($@"Company: {Request.GetHeaderString("CompanyNumber")} not found on legacy server: {Request.GetHeaderString("LegacyServerNumber")}.");
        }

        [HttpPost("appToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetAppToken([FromBody] AuthedRedirectRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }
            // A leading slash is added, so a body Url of "orders/5" is stored as "/orders/5".
            var url = $"/{request.Url}";

            var redirect = redirectService.Add(url, request.Username, companyId);

            return Ok(new AuthedRedirectResponse
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("companyToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetCompanyToken([FromBody] CompanyTokenRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            // The section is compared case-insensitively but inserted as sent; with company id
            // "abc", "Reports" gives "/companies/Reports?id=abc" and "users" gives
            // "/companies/users/abc".
            var formId = request.Section.ToLower() == "reports" || request.Section.ToLower() == "migrations" ? "?id=" : "/";
            var url = $@"/companies/{request.Section}{formId}{companyId}";

            var redirect = redirectService.Add(url, request.Username, companyId);

            return Ok(new AuthedRedirectResponse
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("reportToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetReportToken([FromBody] ReportTokenRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            // Reports are looked up by their CRAM id, and a missing one gives 404 before any
            // authorization check.
            var report = await reportsService.GetByCramIdAsync(request.CramReportId);
            if (report == null) return NotFound();

            var userName = request.Username;
            // The "Reports" policy receives the body's username and the resolved company together
            // with the report's own Id rather than the CRAM id.
            var authResult = await authorizationService.AuthorizeAsync(
                User,
                new ReportAuth { Username = userName, CompanyId = companyId, ReportId = report.Id },
                "Reports"
            );
            if (!authResult.Succeeded) { return Unauthorized(); }
            AuthedRedirect redirect;
            // "pdf" and every other value, null included, build the same formatted report URL with
            // Output passed through; only "rest" takes a different path.
            switch (request.Output)
            {
                case "pdf":
                    redirect = redirectService
                        .Add(ReportQueryHelpers.FormatReportURL(report, request.Parameters, request.Output), userName, companyId);
                    break;

                case "rest":
                    // For "rest" the redirect points at the fixed viewer path and carries the
                    // resolved print channel and parameters as its data.
                    var data = await GetReportData(report, request);

                    redirect = redirectService.Add($"/api/reports/viewer", userName, companyId, data);
                    break;

                default:
                    redirect = redirectService
                        .Add(ReportQueryHelpers.FormatReportURL(report, request.Parameters, request.Output), userName, companyId);
                    break;
            }
            return Ok(new AuthedRedirectResponse { Expires = redirect.Expires, Url = RedirectUrl(redirect) });
        }

        [HttpPost("dataHubToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetDataHubToken([FromBody] dynamic request)
        {
            // The body is bound as dynamic, so the username is read from a lowercase "username"
            // member before the company lookup.
            string userName = request.username;

            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            var redirect = redirectService
                .Add($"/api/hubs/data", userName, companyId);

            return Ok(new AuthedRedirectResponse { Expires = redirect.Expires, Url = RedirectUrl(redirect) });
        }

        [HttpPost("graphQlToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetGraphQLToken([FromBody] dynamic request)
        {
            string userName = request.username;

            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            var redirect = redirectService
                .Add($"/graphql/", userName, companyId);

            return Ok(new AuthedRedirectResponse { Expires = redirect.Expires, Url = RedirectUrl(redirect) });
        }

        [HttpPost("userToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetUserToken([FromBody] UserTokenRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null) { return CompanyNotFoundOnLegacyServer(); }

            // The user being edited is looked up by EditUsername and answered with 404 if absent,
            // while the redirect itself is registered for request.Username.
            var editUser = await userManager.FindByNameAsync(request.EditUsername);
            if (editUser == null) return NotFound();
            var url = $"/users/roles?id={editUser.Id}";

            var redirect = redirectService.Add(url, request.Username, companyId);

            return Ok(new AuthedRedirectResponse
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        /// <summary>
        /// Builds scheme, host and port from the current request; a port of -1 makes UriBuilder
        /// leave the port out, and the redirect id is escaped as one path segment.
        /// </summary>
        private string RedirectUrl(AuthedRedirect redirect)
        {
            var redirectUrl = new UriBuilder
            {
                Scheme = Request.Scheme,
                Host = Request.Host.Host,
                Port = Request.Host.Port ?? -1,
                Path = $"/AuthedRedirects/{Uri.EscapeDataString(redirect.Id)}",
            };

            return redirectUrl.ToString();
        }

        /// <summary>
        /// Shape of the data stored with a "rest" report redirect.
        /// </summary>
        class RestReportData
        {
            public string ReportId { get; set; }
            public PrintChannel PrintChannel { get; set; }
            public Dictionary<string, string> Parameters { get; set; }
        }
        /// <summary>
        /// The print channel is picked in order: an explicit PrintChannelId, then the report's own
        /// channel, then the channel with key 1. FindAsync returns null when no row has the
        /// requested key.
        /// </summary>
        private async Task<RestReportData> GetReportData(Report report, ReportTokenRequest request)
        {
            PrintChannel defaultPrintChannel = report.PrintChannel;
            if (request.PrintChannelId != null)
            {
                defaultPrintChannel = await companyDb.PrintChannels.FindAsync(request.PrintChannelId.Value);
            }
            else if (defaultPrintChannel == null)
            {
                defaultPrintChannel = await companyDb.PrintChannels.FindAsync(1);
            }
            var data = new RestReportData
            {
                ReportId = ReportQueryHelpers.EncodeReportId(report.Id, report.IsCustom),
                PrintChannel = defaultPrintChannel
            };
            
            // Parameters arrive as one string; they are parsed, translated from a new dictionary
            // built from the parsed pairs, then joined with the standard parameters. ToDictionary
            // throws if a name appears in both sets.
            var requestParameters = ReportQueryHelpers.ParseParameters(request.Parameters);

            var parameterValues = reportsService.TranslateParameterTokens(new Dictionary<string, string>(requestParameters));

            var standardParameters = await reportsService.GetStandardParametersAsync(Request);

            data.Parameters = parameterValues.Concat(standardParameters).ToDictionary(p => p.Name, p => p.Value.ToString());

            return data;
        }
    }
}
