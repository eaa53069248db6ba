/*
 * Razor page model for managing a company's report stylesheets. It passes shared dependencies to
 * BaseModel and keeps the ones it uses itself. On GET it loads the page by id, and it also exposes
 * a JSON handler that seeds the stylesheets through StylesheetsService. ReportUpdateRecord
 * describes one report file by name, path, size and update time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Http;
using CalvaTra.Server.Core.Services;
using CalvaTra.DataModels.Companies;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Hubs;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Authorization;
using CalvaTra.Server.Core.Areas.Companies.Pages.ManageCompany;
using Microsoft.AspNetCore.Mvc;
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Areas.Companies.Pages;

namespace CalvaTra.Server.Core.Areas.Stylesheets.Pages.Manage
{
    public class StylesheetsModel: BaseModel
    {

        private readonly CompaniesService companiesService;
        private readonly CompanyDbContext context;
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IHttpContextAccessor asp;
        private readonly NotificationsHub notificationHub;
        private readonly StylesheetsService stylesheetsService;

        public StylesheetsModel(
            CompanyDbFactory dbFactory, 
            CompaniesService companiesService,
            CompanyDbContext context,
            IConfiguration configuration,
            IHttpContextAccessor asp,
            IHttpClientFactory httpClientFactory,
            NotificationsHub notificationHub,
            StylesheetsService stylesheetsService,
            IAuthorizationService authorizationService,
            ILogger<StylesheetsModel> logger,
            CompanyDTOMapper mapper
        ): base(authorizationService, configuration, logger, dbFactory, companiesService, mapper)
        {
            this.asp = asp;
            this.companiesService = companiesService;
            this.context = context;
            this.httpClientFactory = httpClientFactory;
            this.notificationHub = notificationHub;
            this.stylesheetsService = stylesheetsService;
        }


        public async Task OnGetAsync(string id)
        {
            await LoadFromId(id);
            
        }






        public List<ReportUpdateRecord> DownloadFiles { get; private set; }

        /// <summary>
        /// Razor Pages reaches this as the GET handler named "Updates". Seeding is awaited before
        /// the reply, so a failure propagates as an exception rather than as a result with
        /// Succeeded false. Any call that completes reports success with the same message.
        /// </summary>
        public async Task<JsonResult> OnGetUpdatesAsync(string clientId)
        {
            await stylesheetsService.SeedStylesheetsAsync();



            return new JsonResult(new MigrationsModel.ImportResult()
            {
                Succeeded = true,
                Message = "Data imported successfully!",
            });

        }






    }
    public class ReportUpdateRecord
    {
        public string ReportName { get; set; }
        public string ReportPath { get; set; }
        public long Size { get; set; }
        public DateTime Updated { get; set; }
    }
}
