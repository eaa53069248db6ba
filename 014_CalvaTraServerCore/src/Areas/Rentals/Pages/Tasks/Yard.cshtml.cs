/*
 * Page model for the yard page; the GET handler loads nothing.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks
{
    public class YardModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
