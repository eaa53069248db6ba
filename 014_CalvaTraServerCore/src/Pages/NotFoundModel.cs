using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Pages
{
    /// <summary>
    /// The model of the compiled 404 page (/NotFound), where unknown paths and short links end up,
    /// whatever the method of the request.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class NotFoundModel : PageModel
    {
        public override void OnPageHandlerSelected(PageHandlerSelectedContext context)
        {
            Response.StatusCode = 404;
        }
    }
}
