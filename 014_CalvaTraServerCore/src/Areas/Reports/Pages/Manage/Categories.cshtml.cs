using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Areas.Companies.Models;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Reports.Pages.Manage
{
	/// <summary>
	/// Builds the categories page on the companies BaseModel, passing every injected dependency
	/// through unchanged. A GET only calls the inherited LoadFromId with the request's id; all
	/// other state is inherited.
	/// </summary>
	public class CategoriesModel : CalvaTra.Server.Core.Areas.Companies.Pages.BaseModel
	{

		public CategoriesModel(
			IAuthorizationService authorizationService,
			IConfiguration configuration,
			ILogger<CategoriesModel> logger,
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
