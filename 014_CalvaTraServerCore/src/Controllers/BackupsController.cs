/*
 * Serves backup downloads behind the class-wide "CompanyAdmin" policy plus a check inside the
 * action. With no company id only a system backup can be fetched, and only by a user who passes
 * "SystemAdmin". With a company id the company backup service is used once either check described
 * below succeeds. A failed check in either branch ends in 401.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CalvaTra.Server.Core.Services;
using System;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(Policy = "CompanyAdmin")]
    public class BackupsController : Controller
    {
        private readonly CompanyBackupsService companyBackupsService;
        private readonly SystemBackupsService systemBackupsService;
        private readonly IAuthorizationService authorizationService;

        public BackupsController(
            CompanyBackupsService companyBackupsService,
            SystemBackupsService systemBackupsService,
            IAuthorizationService authorizationService)
        {
            this.companyBackupsService = companyBackupsService;
            this.systemBackupsService = systemBackupsService;
            this.authorizationService = authorizationService;
        }

        [HttpGet]
        [Route("download")]
        public async Task<IActionResult> DownloadBackupAsync(string backupName, string companyId = null)
        {

            // A null or empty companyId selects the system backup branch.
            if (string.IsNullOrEmpty(companyId))
            {
                var authResult = await authorizationService.AuthorizeAsync(User, null, "SystemAdmin");

                if (authResult.Succeeded)
                {
                    return await systemBackupsService.DownloadBackupAsync(backupName);
                }
            }
            else
            {
                var authResultAdmin = await authorizationService.AuthorizeAsync(User, null, "SystemAdmin");
                // Company backups are downloaded by system admins and by that company's admins;
                // CompanyAdmin is only checked when SystemAdmin fails.
                var authResultCompany 
                    = authResultAdmin.Succeeded || 
                    (await authorizationService.AuthorizeAsync(User, new AuthorizedCompanyContext { CompanyId = companyId }, "CompanyAdmin")).Succeeded;

                if (authResultCompany)
                {
                    return await companyBackupsService.DownloadBackupAsync(backupName, companyId);
                }                
            }


            // Reached whenever the applicable authorization check fails.
            return Unauthorized();
        }
    }

        /// <summary>
        /// Resource passed to the "CompanyAdmin" policy so its handler can see which company's
        /// backup is being asked for.
        /// </summary>
        public class AuthorizedCompanyContext
    {
        public string CompanyId { get; set; }
    }
}
