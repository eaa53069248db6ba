using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class SignInTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public SignInTests(CoreApp app) => this.app = app;

        private async Task<HttpResponseMessage> SignInAsync(HttpClient client, string user, string password)
        {
            var token = await CoreApp.AntiforgeryTokenAsync(client, "/Identity/Account/Login");
            return await client.PostAsync("/Identity/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Input.Email"] = user,
                ["Input.Password"] = password,
                ["__RequestVerificationToken"] = token
            }));
        }

        private async Task AddUserAsync(string name, string password)
        {
            using var scope = app.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
            var result = await users.CreateAsync(new User { UserName = name, Email = name }, password);
            Assert.True(result.Succeeded);
        }

        [Fact]
        public async Task RightPasswordSignsInWithTheIdentityCookie()
        {
            await AddUserAsync("admin@example.com", "Secret-Pass1");
            var client = app.CreateCookieClient();

            var response = await SignInAsync(client, "admin@example.com", "Secret-Pass1");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
            var home = await client.GetStringAsync("/");
            Assert.Contains("Signed in as <strong>admin@example.com</strong>", home);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            await AddUserAsync("clerk@example.com", "Secret-Pass1");
            var client = app.CreateCookieClient();

            var response = await SignInAsync(client, "clerk@example.com", "Wrong-Pass1");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Invalid login attempt.", await response.Content.ReadAsStringAsync());
            Assert.DoesNotContain("Signed in as", await client.GetStringAsync("/"));
        }
    }
}
