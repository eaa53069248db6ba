/*
 * Handles a POST to api/tokens/verify from any caller, with no authentication needed, and passes
 * the token to TokenVerificationService. It answers 204 No Content when the token verifies and 404
 * Not Found otherwise. A missing body is passed on as a null token.
 */
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Controllers
{
    /// <summary>
    /// The legacy server checks here a token that this server gave it (TokenVerificationService).
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    [AllowAnonymous]
    public class TokensController : ControllerBase
    {
        private readonly TokenVerificationService tokens;

        public TokensController(TokenVerificationService tokens)
        {
            this.tokens = tokens;
        }

        public class VerifyRequest
        {
            public string Token { get; set; }
            public int LegacyServerNumber { get; set; }
        }

        [HttpPost("verify")]
        public IActionResult Verify([FromBody] VerifyRequest request)
        {
            return tokens.VerifyToken(request?.Token) ? NoContent() : NotFound();
        }
    }
}
