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
				// This page is /companies/reports itself: it goes on to the reports grid page of the company.
				return new LocalRedirectResult("/companies/reports/reports?id=" + Request.GetCompanyId());
			}
			else
			{
				// Without a company id, the user goes back to the index page with missingcookie
				// set.
				return Redirect("/index?missingcookie=true");
			}
		}
	}

}
