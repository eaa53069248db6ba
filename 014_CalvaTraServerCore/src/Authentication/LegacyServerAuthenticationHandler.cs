/*
 * Authenticates calls from a legacy server by asking that server to confirm the token it sent.
 * Requests missing the Token header, or a LegacyServerNumber header that HasHeaderInt accepts, are
 * left unauthenticated. Otherwise LegacyServerService verifies the pair, and on success the
 * principal stands for the server itself, not a user.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalvaTra.Server.Core.Authentication
{
    /// <summary>
    /// The "LegacyServer" scheme: the legacy server sends its number and a one-time token in the
    /// LegacyServerNumber and Token headers, and the token is checked with that legacy server.
    /// </summary>
    public class LegacyServerAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "LegacyServer";

        private readonly LegacyServerService legacyServerService;

        public LegacyServerAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, LegacyServerService legacyServerService)
            : base(options, logger, encoder)
        {
            this.legacyServerService = legacyServerService;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            string token = Request.Headers["Token"];
            // HasHeaderInt is checked here so that GetLegacyServerNumber below reads a header
            // known to pass that check.
            if (string.IsNullOrEmpty(token) || !Request.HasHeaderInt("LegacyServerNumber"))
            {
                return AuthenticateResult.NoResult();
            }

            var number = Request.GetLegacyServerNumber();
            // Each request makes one verification call. A refusal fails with the server's message,
            // or with a default one when the message is null.
            var response = await legacyServerService.VerifyToken(number, token);
            if (!response.Succeeded)
            {
                return AuthenticateResult.Fail(response.Message ?? "The legacy server refused the token.");
            }

            // For example, server 7 gets the Name "LegacyServer7" and a LegacyServerNumber claim
            // of "7".
            var identity = new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.Name, $"LegacyServer{number}"),
                new Claim("LegacyServerNumber", number.ToString())
            }, SchemeName);
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName));
        }
    }
}
