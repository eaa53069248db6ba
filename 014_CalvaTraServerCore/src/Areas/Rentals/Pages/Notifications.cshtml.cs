/*
 * Page model whose empty GET handler just renders the notifications page.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages
{
    public class NotificationsModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
