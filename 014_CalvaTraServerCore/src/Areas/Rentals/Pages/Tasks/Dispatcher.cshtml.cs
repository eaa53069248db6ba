/*
 * Page model for the dispatcher page; the GET handler loads no data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks
{
    public class DispatcherModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
