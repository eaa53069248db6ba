using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// Issues the JSON web token the GraphQL sign-in hands back: the user's claims (as the sign-in
    /// cookie carries them), signed with HMAC-SHA256 under the "Jwt:Key" setting (a key made at start
    /// when none is set), from "Jwt:Issuer"/"Jwt:Audience", valid "Jwt:ExpireDays" days (default 30).
    /// </summary>
    public class JwtService
    {
        private static readonly byte[] startKey = RandomNumberGenerator.GetBytes(32);

        private readonly UserManager<User> userManager;
        private readonly IUserClaimsPrincipalFactory<User> claimsFactory;
        private readonly IConfiguration configuration;

        public JwtService(UserManager<User> userManager, IUserClaimsPrincipalFactory<User> claimsFactory, IConfiguration configuration)
        {
            this.userManager = userManager;
            this.claimsFactory = claimsFactory;
            this.configuration = configuration;
        }

        /// <summary>
        /// The key the tokens are signed with, and checked with by the "Bearer" scheme.
        /// </summary>
        public static SymmetricSecurityKey SigningKey(IConfiguration configuration) =>
            new SymmetricSecurityKey(configuration["Jwt:Key"] is string configured ? Encoding.UTF8.GetBytes(configured) : startKey);

        public async Task<string> IssueAsync(string username)
        {
            var user = await userManager.FindByNameAsync(username);
            var principal = await claimsFactory.CreateAsync(user);
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = (System.Security.Claims.ClaimsIdentity)principal.Identity,
                Issuer = configuration["Jwt:Issuer"],
                Audience = configuration["Jwt:Audience"],
                Expires = DateTime.UtcNow.AddDays(configuration.GetValue("Jwt:ExpireDays", 30)),
                SigningCredentials = new SigningCredentials(SigningKey(configuration), SecurityAlgorithms.HmacSha256)
            });
        }
    }
}
