using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Pages
{
    /// <summary>
    /// The model of the compiled 404 page (/NotFound), where unknown short links end up.
    /// </summary>
    public class NotFoundModel : PageModel
    {
        public void OnGet()
        {
            Response.StatusCode = 404;
        }
    }
}
