/*
 * Page model for the scheduler page; its GET handler does nothing.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler
{
    public class IndexModel : PageModel
    {
        public void OnGet()
        {
        }

    }
}
