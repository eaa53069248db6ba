using System;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Companies.Controllers
{
    /// <summary>
    /// The legacy server tells that a company's system setup changed (002 Web/SystemSetup); the
    /// company takes the name from its system setup record.
    /// </summary>
    [Area("companies")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class SystemSetupController : ControllerBase
    {
        private readonly CompaniesService companiesService;

        public SystemSetupController(CompaniesService companiesService)
        {
            this.companiesService = companiesService;
        }

        [HttpPost("update")]
        public async Task<IActionResult> Update()
        {
            try
            {
                await companiesService.UpdateFromSystemSetup(Request);
            }
            catch (ApplicationException e)
            {
                return BadRequest(e.Message);
            }
            return Ok();
        }
    }
}
