/*
 * Page model for the rentals landing page; the empty GET handler loads no data.
 */
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages
{
    public class IndexModel : PageModel
    {
        public void OnGet()
        {
        }

    }
}
