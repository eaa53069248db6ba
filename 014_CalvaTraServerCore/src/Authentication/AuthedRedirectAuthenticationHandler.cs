/*
 * Authenticates a request from a one-time redirect id sent in a header, for a client without the
 * sign-in cookie. A missing header leaves the request to other schemes. An id that
 * AuthedRedirectsService.Take does not return, or a stored username with no user, fails. On
 * success the redirect's company id and data go into HttpContext.Items for later code in the same
 * request, and the principal is built from the user by the Identity claims factory.
 */
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalvaTra.Server.Core.Authentication
{
    /// <summary>
    /// The "AuthedRedirect" scheme: a client that cannot keep the sign-in cookie sends the id of
    /// a one-time link in the AuthedRedirect header; the link is used up and the request runs as
    /// its user, in its company, with its data in HttpContext.Items["AuthedRedirectData"].
    /// </summary>
    public class AuthedRedirectAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "AuthedRedirect";
        public const string HeaderName = "AuthedRedirect";

        private readonly AuthedRedirectsService redirects;
        private readonly UserManager<User> userManager;
        private readonly IUserClaimsPrincipalFactory<User> principalFactory;

        public AuthedRedirectAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder,
            AuthedRedirectsService redirects, UserManager<User> userManager, IUserClaimsPrincipalFactory<User> principalFactory)
            : base(options, logger, encoder)
        {
            this.redirects = redirects;
            this.userManager = userManager;
            this.principalFactory = principalFactory;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // A missing or empty header gives NoResult rather than Fail, so this scheme neither
            // accepts nor rejects the request.
            string id = Request.Headers[HeaderName];
            if (string.IsNullOrEmpty(id))
            {
                return AuthenticateResult.NoResult();
            }

            // A header that is present but matches no redirect is a failure, not NoResult, so the
            // request is rejected by this scheme.
            var redirect = redirects.Take(id);
            if (redirect == null)
            {
                return AuthenticateResult.Fail("Unknown or expired redirect.");
            }

            var user = await userManager.FindByNameAsync(redirect.Username);
            if (user == null)
            {
                return AuthenticateResult.Fail($"No user {redirect.Username}.");
            }

            // These Items last only for this request. The company id is stored under the key
            // HttpExtensions defines for the request's company.
            Context.Items[HttpExtensions.CompanyIdKey] = redirect.CompanyId;
            Context.Items["AuthedRedirectData"] = redirect.Data;
            // The principal carries the user's claims from the claims factory, and the ticket is
            // tagged with this scheme's name.
            var principal = await principalFactory.CreateAsync(user);
            return AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName));
        }
    }
}
