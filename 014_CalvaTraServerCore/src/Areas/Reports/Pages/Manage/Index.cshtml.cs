using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Services;

namespace CalvaTra.Server.Core.Areas.Reports.Pages.Manage
{	
	public class IndexModel : PageModel
	{
		public IActionResult OnGet()
		{
			if (Request.HasCompanyId())
			{
				return new LocalRedirectResult("/companies/reports");
			}
			else
			{
				return Redirect("/index?missingcookie=true");
			}
		}
	}

}
