/*
 * Razor page model for the contacts index, whose GET handler does no work.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Contacts.Pages
{
    public class IndexModel : PageModel
    {
        public void OnGet()
        {
        }
    }

}
