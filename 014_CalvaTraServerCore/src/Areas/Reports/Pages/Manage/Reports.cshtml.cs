using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Areas.Reports.Pages.Manage
{
	/// <summary>
	/// The company's reports grid (/companies/reports/reports?id=), host of the ReportUpload, ReportEditWindow and
	/// ReportDeleteWindow partials; its view is at /Areas/Companies/Pages/Reports/Reports.cshtml beside theirs.
	/// </summary>
	public class ReportsModel : CalvaTra.Server.Core.Areas.Companies.Pages.BaseModel
	{
		public ReportsModel(
			IAuthorizationService authorizationService,
			IConfiguration configuration,
			ILogger<ReportsModel> logger,
			CompanyDbFactory dbFactory,
			CompaniesService service,
			CompanyDTOMapper mapper) : base(authorizationService, configuration, logger, dbFactory, service, mapper)
		{
		}

		public async Task OnGetAsync(string id)
		{
			await this.LoadFromId(id);
		}
	}
}
