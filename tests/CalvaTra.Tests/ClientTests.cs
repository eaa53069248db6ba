/*
 * A signed-in user opens, uses and closes a terminal session through the core, which forwards each
 * call to a fake legacy server started in InitializeAsync on a free loopback port. The fake's
 * login route verifies the API token it receives twice against the core. It records both results,
 * plus the user and company it was given, in the shared queue seen, and its input route records
 * the forwarded body. The test points a company's ClientAppUrl and a legacy server row numbered 1
 * at the fake, then reads seen to check what reached it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.LegacyServers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>
    /// The browser terminal client through ClientController against a test double of the
    /// legacy server's HTTP plug-in, which checks the API token it is given with the core's
    /// /api/tokens/verify.
    /// </summary>
    public class ClientTests : IClassFixture<CoreApp>, IAsyncLifetime
    {
        private readonly CoreApp app;
        /// <summary>
        /// Folder for the server.config that the server row points at; it is deleted in
        /// DisposeAsync.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calvatra-client-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A concurrent queue, because the fake's handlers run on request threads while the test
        /// reads the entries in arrival order.
        /// </summary>
        private readonly ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
        private WebApplication legacy;

        public ClientTests(CoreApp app) => this.app = app;

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            // Port 0 lets the system pick a free port; the bound address is read from legacy.Urls
            // afterwards.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            legacy = builder.Build();
            legacy.MapPost("/client", async (HttpContext context) =>
            {
                var login = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                var core = app.CreateClient();
                // The same token is checked twice, so the two recorded codes show whether it can
                // be used more than once.
                foreach (var check in new[] { 1, 2 })
                {
                    var verify = await core.PostAsync("/api/tokens/verify", new StringContent(new JObject(new JProperty("token", login["ApiToken"])).ToString(), Encoding.UTF8, "application/json"));
                    seen.Enqueue("verify " + (int)verify.StatusCode);
                }
                seen.Enqueue($"login {login["UserId"]} company {login["CompanyNumber"]}");
                // The core is expected to pass this id and user number back to the browser
                // unchanged.
                return Results.Json(new { id = "session1", user = 3 });
            });
            legacy.MapPost("/client/{id}/input", async (HttpContext context, string id) =>
            {
                seen.Enqueue($"input {id} " + await new StreamReader(context.Request.Body).ReadToEndAsync());
                return Results.StatusCode(204);
            });
            legacy.MapPost("/client/{id}/poll", (string id) => Results.Json(new[] { new { type = "command", command = "screenChanged", data = new { path = "*" } } }));
            legacy.MapPost("/client/{id}/close", (string id) => Results.Json(new { closed = id }));
            // The catch-all parameter keeps the rest of the path, so a request for
            // /app/client/index.html answers "<html>client index.html</html>".
            legacy.MapGet("/app/client/{**rest}", (string rest) => Results.Text("<html>client " + rest + "</html>", "text/html"));
            await legacy.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await legacy.DisposeAsync();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public async Task SignedInUserOpensUsesAndClosesALegacyClientSession()
        {
            var url = legacy.Urls.First() + "/";
            var companyId = await app.AddCompanyAsync(31);
            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                db.Companies.Single(c => c.Id == companyId).ClientAppUrl = url + "app";
                await db.SaveChangesAsync();
            }
            await app.AddUserAsync("terminal@example.com", new Claim("SystemAdmin", "true"));
            // Reloaded so that the company's ClientApp configuration entry carries the new URL.
            app.ReloadConfiguration();
            Directory.CreateDirectory(folder);
            // The number in server.config, 1, matches the Number on the row created below.
            File.WriteAllText(Path.Combine(folder, "server.config"), "<configuration><appSettings><add key=\"legacyServerNumber\" value=\"1\" /></appSettings></configuration>");
            var manager = app.Services.GetRequiredService<ServerManagerService>();
            // With Manual startup no host process is launched; the row only carries the fake's
            // Url, which the session calls below reach.
            await manager.CreateAsync(new LegacyServer { Name = "client server", Number = 1, Directory = folder, Fmt = "server.fmt", Par = "server.par", Dll = "CalvaTra.Server.dll", Port = 4531, Url = url, ShutdownTimeout = 1000, Startup = "Manual", Added = DateTime.Now, Updated = DateTime.Now });
            using (var scope = app.Services.CreateScope())
                manager.LoadCompanyConfiguration(scope.ServiceProvider.GetRequiredService<CompaniesService>());

            var client = app.CreateCookieClient();
            // A successful Identity login answers with a redirect.
            Assert.Equal(HttpStatusCode.Redirect, (await CoreApp.SignInAsync(client, "terminal@example.com")).StatusCode);
            // Every later request carries the company id, and the open response echoes it back in
            // a header of the same name.
            client.DefaultRequestHeaders.Add("CompanyId", companyId);

            Assert.Equal("<html>client index.html</html>", await client.GetStringAsync("/client/index.html"));

            var opened = await client.PostAsync("/client/", new StringContent("{\"replace\":null}", Encoding.UTF8, "application/json"));
            Assert.True(opened.IsSuccessStatusCode, await opened.Content.ReadAsStringAsync());
            var session = JObject.Parse(await opened.Content.ReadAsStringAsync());
            // The fake returns only id and user; userName is added by the core from the signed-in
            // account.
            Assert.Equal(("session1", 3, "terminal@example.com"), ((string)session["id"], (int)session["user"], (string)session["userName"]));
            Assert.Equal(companyId, opened.Headers.GetValues("CompanyId").Single());
            // The token the core gave is good for one check only.
            Assert.Equal(new[] { "verify 204", "verify 404", "login TERMINAL@EXAMPLE.COM company 31" }, seen.ToArray());

            var input = await client.PostAsync("/client/session1/input", new StringContent("{\"action\":\"processKey\",\"key\":\"F1\"}", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.NoContent, input.StatusCode);
            // The key event reaches the fake with its JSON body unchanged.
            Assert.Contains("input session1 {\"action\":\"processKey\",\"key\":\"F1\"}", seen);
            var poll = JArray.Parse(await (await client.PostAsync("/client/session1/poll", null)).Content.ReadAsStringAsync());
            Assert.Equal("screenChanged", (string)poll.Single()["command"]);

            var closed = await client.PostAsync("/client/session1/close", new StringContent("{\"logout\":true}", Encoding.UTF8, "application/json"));
            Assert.Equal("session1", (string)JObject.Parse(await closed.Content.ReadAsStringAsync())["closed"]);
            // After a close with logout, /client/user reports no user name, so the sign-in ended
            // together with the session.
            Assert.Null((string)JObject.Parse(await client.GetStringAsync("/client/user"))["userName"]);
        }
    }
}
