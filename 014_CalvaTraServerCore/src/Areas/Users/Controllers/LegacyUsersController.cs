using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Users.Services;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Users.Controllers
{
    /// <summary>
    /// The legacy server's calls about its users (002 Web/UserCredentials): the body carries the
    /// username (and, for login, the password); the headers name the legacy server and the company.
    /// </summary>
    [Area("users")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class LegacyUsersController : ControllerBase
    {
        private readonly SOLMERENUsersService usersService;
        private readonly CompaniesService companiesService;
        private readonly UserManager<User> userManager;
        private readonly SignInManager<User> signInManager;

        public LegacyUsersController(SOLMERENUsersService usersService, CompaniesService companiesService,
            UserManager<User> userManager, SignInManager<User> signInManager)
        {
            this.usersService = usersService;
            this.companiesService = companiesService;
            this.userManager = userManager;
            this.signInManager = signInManager;
        }

        public class LegacyUserRequest
        {
            public string Username { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// The companies of the calling legacy server that the user may use.
        /// </summary>
        [HttpPost("companyList")]
        public async Task<IActionResult> CompanyList([FromBody] LegacyUserRequest request)
        {
            var user = await userManager.FindByNameAsync(request.Username);
            if (user == null)
            {
                return NotFound($"No user {request.Username}.");
            }
            var claims = await userManager.GetClaimsAsync(user);
            var legacyServerNumber = Request.GetLegacyServerNumber();
            return Ok(await companiesService.GetCompaniesIsAssociateOf(user.Id, claims)
                .Where(c => c.LegacyServerNumber == legacyServerNumber)
                .Select(c => new { c.Number, c.Name })
                .ToListAsync());
        }

        /// <summary>
        /// Checks the password against the web account, which holds it once the legacy server has
        /// handed it over (update), with lockout as the sign-in does.
        /// </summary>
        [HttpPost("login")]
        public async Task<IActionResult> LogIn([FromBody] LegacyUserRequest request)
        {
            var user = await userManager.FindByNameAsync(request.Username);
            if (user == null)
            {
                return Unauthorized("Invalid username or password.");
            }
            var result = await signInManager.CheckPasswordSignInAsync(user, request.Password ?? string.Empty, lockoutOnFailure: true);
            if (result.IsLockedOut)
            {
                return Unauthorized("Account is locked out.");
            }
            return result.Succeeded ? Ok() : Unauthorized("Invalid username or password.");
        }

        [HttpDelete("delete")]
        public async Task<IActionResult> Delete([FromBody] LegacyUserRequest request)
        {
            try
            {
                await usersService.DeleteABCuser(request.Username, Request.GetLegacyServerNumber());
            }
            catch (Exception e) when (e is ApplicationException || e is AggregateException)
            {
                return BadRequest(e.Message);
            }
            return Ok();
        }

        /// <summary>
        /// Moves the user's password from the company's UserCredential record to the web account
        /// (creating it) and makes the user an associate of the company.
        /// </summary>
        [HttpPost("update")]
        public async Task<IActionResult> Update([FromBody] LegacyUserRequest request)
        {
            var companyId = (await companiesService.GetFromRequestAsync(Request))?.Id;
            if (companyId == null)
            {
                return BadRequest($"Company: {Request.GetHeaderString("CompanyNumber")} not found on legacy server: {Request.GetHeaderString("LegacyServerNumber")}.");
            }
            try
            {
                await usersService.UpsertPasswordFromLegacyUser(request.Username, Request.GetLegacyServerNumber(), companyId);
            }
            catch (Exception e) when (e is ApplicationException || e is AggregateException)
            {
                return BadRequest(e.Message);
            }
            return Ok();
        }
    }
}
