/*
 * Tests Identity sign-in. A correct password gets a redirect plus the application cookie, and the
 * home page then names the user. A wrong password re-renders the login page. The Identity static
 * files must also be served when the host runs in the Production environment.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class SignInTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public SignInTests(CoreApp app) => this.app = app;

        [Fact]
        public async Task RightPasswordSignsInWithTheIdentityCookie()
        {
            await app.AddUserAsync("admin@example.com");
            var client = app.CreateCookieClient();

            var response = await CoreApp.SignInAsync(client, "admin@example.com");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // .AspNetCore.Identity.Application is ASP.NET Core Identity's default name for the
            // sign-in cookie.
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
            // The cookie client sends that cookie back, so the home page reflects the signed-in
            // user.
            var home = await client.GetStringAsync("/");
            Assert.Contains("Signed in as <strong>admin@example.com</strong>", home);
        }

        [Fact]
        public async Task SignInPagesGetTheirOwnFilesInProduction()
        {
            // WithWebHostBuilder builds a separate host from the shared fixture, here in
            // Production; disposing it stops only that host.
            using var production = app.WithWebHostBuilder(builder => builder.UseEnvironment("Production"));
            var client = production.CreateClient();

            foreach (var file in new[] { "/Identity/css/site.css", "/Identity/js/site.js", "/Identity/lib/jquery/dist/jquery.min.js" })
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(file)).StatusCode);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            await app.AddUserAsync("clerk@example.com");
            var client = app.CreateCookieClient();

            var response = await CoreApp.SignInAsync(client, "clerk@example.com", "Wrong-Pass1");

            // A failed login is not redirected: the page returns 200 with the error text, and the
            // home page fetched next must show no signed-in user.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Invalid login attempt.", await response.Content.ReadAsStringAsync());
            Assert.DoesNotContain("Signed in as", await client.GetStringAsync("/"));
        }
    }
}
