/*
 * Turns a one-time link opened in a browser into a cookie sign-in. The redirect is taken from
 * AuthedRedirectsService, its user is signed in, the company id is written to the company cookie,
 * and the browser is sent on to the stored URL.
 */
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Controllers
{
    /// <summary>
    /// Opens a one-time link made by AuthedRedirectsController: signs its user in, selects its
    /// company and goes on to its URL.
    /// </summary>
    [Route("AuthedRedirects")]
    [AllowAnonymous]
    public class AuthedRedirectLinksController : Controller
    {
        private readonly AuthedRedirectsService redirects;
        private readonly UserManager<User> userManager;
        private readonly SignInManager<User> signInManager;

        public AuthedRedirectLinksController(AuthedRedirectsService redirects, UserManager<User> userManager, SignInManager<User> signInManager)
        {
            this.redirects = redirects;
            this.userManager = userManager;
            this.signInManager = signInManager;
        }

        [HttpGet("{id}")]
        public async Task<IActionResult> Open(string id)
        {
            // An unknown id and a missing user both answer 404, without saying which one happened.
            var redirect = redirects.Take(id);
            if (redirect == null)
            {
                return NotFound();
            }

            var user = await userManager.FindByNameAsync(redirect.Username);
            if (user == null)
            {
                return NotFound();
            }

            // false keeps the sign-in cookie only for the browser session.
            await signInManager.SignInAsync(user, false);
            Response.AppendCompanyIdCookie(redirect.CompanyId);
            // LocalRedirect refuses URLs that are not local. A leading slash is added, so a stored
            // "reports/1" becomes "/reports/1".
            return LocalRedirect(redirect.Url.StartsWith("/") ? redirect.Url : "/" + redirect.Url);
        }
    }
}
