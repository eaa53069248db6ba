/*
 * Read-only HTTP API listing the company's print channels for any signed-in user. It returns only
 * Id and Name of each channel, ordered by Id, as JSON.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Reports.Controllers
{
    /// <summary>The company's print channels, for the print channel choice of a report.</summary>
    [Authorize]
    [Route("api/companies/printchannels")]
    public class PrintChannelsController : Controller
    {
        private readonly CompanyDbContext context;

        public PrintChannelsController(CompanyDbContext context)
        {
            this.context = context;
        }

        [HttpGet("company")]
        public async Task<JsonResult> CompanyAsync()
        {
            // The projection runs in the query, so only the two columns are read.
            return Json(await context.PrintChannels.OrderBy(p => p.Id).Select(p => new { p.Id, p.Name }).ToListAsync());
        }
    }
}
