/*
 * Refuses every request that reaches its action with the authentication scheme's forbid response.
 */
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class ForbiddenController : Controller
    {
        public IActionResult Index()
        {
            return Forbid();
        }
    }
}
