using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.SMS.Pages
{
    /// <summary>
    /// The messaging screen (/sms); everything it shows comes from api/sms/* and the SMS hub.
    /// </summary>
    public class IndexModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
