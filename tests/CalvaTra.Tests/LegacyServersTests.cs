/*
 * Tests how the core runs legacy servers and serves their calls. This covers starting and watching
 * the native host process, writing a typed authorization code into netw.exp, copying program files
 * for a server added through GraphQL, and the HTTP API that a legacy server calls with
 * LegacyServerNumber, CompanyNumber and Token headers. LegacyTokensDouble plays the legacy
 * server's token check and accepts each token from IssueToken once, so LegacyRequest issues a
 * fresh token per request unless given one. Server rows point at temporary folders from
 * ServerFolder, recorded in folders and deleted in Dispose, and their Application is the stub host
 * built with the solution.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.LegacyServers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>
    /// A test double of the legacy server's POST /tokens/verify (005): 204 for a token it issued
    /// and has not seen yet, 404 otherwise.
    /// </summary>
    public class LegacyTokensDouble : IAsyncLifetime
    {
        /// <summary>
        /// Only the keys matter: TryRemove on verify makes each issued token good for one check.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> issuedTokens = new ConcurrentDictionary<string, bool>();
        private WebApplication legacyServer;

        /// <summary>
        /// The address the server bound to after start, with a trailing slash.
        /// </summary>
        public string Url => legacyServer.Urls.First() + "/";

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            // Port 0 gives a free port, which is read back through Url.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            legacyServer = builder.Build();
            legacyServer.MapPost("/tokens/verify", async (HttpContext context) =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                // A body without a token is looked up as an empty key, which IssueToken never
                // produces, so it gets 404.
                return Results.StatusCode(issuedTokens.TryRemove((string)body["token"] ?? "", out _) ? 204 : 404);
            });
            await legacyServer.StartAsync();
        }

        public async Task DisposeAsync() => await legacyServer.DisposeAsync();

        public string IssueToken()
        {
            var token = Guid.NewGuid().ToString("N");
            issuedTokens[token] = true;
            return token;
        }
    }

    /// <summary>
    /// xUnit makes one instance per test, so folders holds only that test's server folders when
    /// Dispose runs, while CoreApp and the token double are shared across the class.
    /// </summary>
    public class LegacyServersTests : IClassFixture<CoreApp>, IClassFixture<LegacyTokensDouble>, IDisposable
    {
        private readonly CoreApp app;
        private readonly LegacyTokensDouble legacyTokens;
        private readonly List<string> folders = new List<string>();

        public LegacyServersTests(CoreApp app, LegacyTokensDouble legacyTokens)
        {
            this.app = app;
            this.legacyTokens = legacyTokens;
        }

        public void Dispose()
        {
            foreach (var directory in folders)
                Directory.Delete(directory, true);
        }

        /// <summary>The stand-in of the native host, as the solution's build leaves it.</summary>
        private static string StubHost
        {
            get
            {
                // Starts from the test output folder, for example bin/Debug/net10.0, whose
                // parent's name (Debug) is the build configuration. It then walks up to the folder
                // holding CalvaTra.sln to find the stub host built in that same configuration.
                var directory = new DirectoryInfo(AppContext.BaseDirectory);
                var configuration = directory.Parent.Name;
                while (!File.Exists(Path.Combine(directory.FullName, "CalvaTra.sln")))
                    directory = directory.Parent;
                var path = Path.Combine(directory.FullName, "stubs", "LegacyServerHost", "bin", configuration, "net10.0", "LegacyServerHost");
                // Without a prior build of the solution, the test stops here and reports the
                // expected path.
                Assert.True(File.Exists(path), "Build the solution first: " + path);
                return path;
            }
        }

        /// <summary>A server folder: server.config with the number, and an authorization file.</summary>
        private string ServerFolder(int number)
        {
            var directory = Path.Combine(Path.GetTempPath(), "calvatra-legacy-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            folders.Add(directory);
            // server.config gives the server number, matching the row's Number, and an httpPort of
            // 0.
            File.WriteAllText(Path.Combine(directory, "server.config"),
                $"<configuration><appSettings><add key=\"legacyServerNumber\" value=\"{number}\" /><add key=\"httpPort\" value=\"0\" /></appSettings></configuration>");
            // netw.exp is sized at 600 bytes, enough for the ten-byte code later read at offsets
            // 547 to 556.
            File.WriteAllBytes(Path.Combine(directory, "netw.exp"), new byte[600]);
            return directory;
        }

        /// <summary>
        /// Each number gets its own folder and its own port, 4500 plus the number, for example 4503
        /// for server 3.
        /// </summary>
        private LegacyServer ServerRow(int number, string startup, string url = null) => new LegacyServer
        {
            Name = "server" + number,
            Number = number,
            Directory = ServerFolder(number),
            Fmt = "server.fmt",
            Par = "server.par",
            Dll = "CalvaTra.Server.dll",
            Port = 4500 + number,
            Url = url,
            ShutdownTimeout = 1000,
            Startup = startup,
            Added = DateTime.Now,
            Updated = DateTime.Now
        };

        /// <summary>
        /// True once the service reports that it requires authorization and holds an authorization
        /// code; if that has not happened after 60 seconds, WaitForAsync returns the last false.
        /// </summary>
        private static Task<bool> RefusedAsync(ServerService server) =>
            CoreApp.WaitForAsync(() => Task.FromResult(server.RequiresAuthorization && server.AuthorizationCode != null), refused => refused, 60);

        [Fact]
        public async Task HostedServiceStartsAnAutomaticServerThatWaitsForItsAuthorization()
        {
            var row = ServerRow(3, "Automatic");
            // The row goes straight into the database rather than through the manager, so only a
            // program that starts afterwards learns of it.
            row.Id = Guid.NewGuid().ToString();
            row.Application = StubHost;
            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                db.LegacyServers.Add(row);
                await db.SaveChangesAsync();
            }

            // A second start of the program on the same database finds the server at start.
            using var program = app.WithWebHostBuilder(builder => builder.UseSetting("LegacyServers:HeartbeatSeconds", "1"));
            // The service is looked up by the Id set above; the one-second heartbeat setting gives
            // several heartbeats during the later wait.
            var server = program.Services.GetRequiredService<ServerManagerService>().GetRequiredService(row.Id);

            Assert.True(await RefusedAsync(server));
            Assert.Equal(3, server.ServerNumber);
            // the heartbeats do not restart a server that waits for its authorization
            await Task.Delay(3000);
            // Three seconds span about three heartbeats, yet the host is still not running.
            Assert.False(server.IsRunning);
            // A single "Starting the server" line in the output shows the host was started once
            // and not again.
            Assert.Single(Regex.Matches(server.GetOutput(), "Starting the server"));
            Assert.Contains("with code 2", server.GetOutput());
        }

        [Fact]
        public async Task TypedVerificationCodeGoesIntoNetwExpAndTheHostStillRefuses()
        {
            var manager = app.Services.GetRequiredService<ServerManagerService>();
            var row = ServerRow(2, "Manual");
            row.Application = StubHost;
            // CreateAsync returns the stored row, whose Id is then used to look up the manager's
            // service.
            row = await manager.CreateAsync(row);
            var server = manager.GetRequiredService(row.Id);
            server.Start();
            Assert.True(await RefusedAsync(server));

            // Spaces are ignored, and the code's 20 hex digits become 10 bytes regardless of
            // letter case.
            await server.AuthorizeAsync("0a1b 2c3d 4e5f 6071 8293");

            var file = await File.ReadAllBytesAsync(Path.Combine(row.Directory, "netw.exp"));
            // The range 547..557 takes bytes 547 to 556, exactly the ten bytes of the code.
            Assert.Equal(Convert.FromHexString("0A1B2C3D4E5F60718293"), file[547..557]);
            Assert.False(server.RequiresAuthorization);
            // Four hex digits are too short and throw a FormatException.
            await Assert.ThrowsAsync<FormatException>(() => server.AuthorizeAsync("0A1B"));

            // A restart after the code is written still ends waiting for authorization, because
            // the host refuses again.
            server.Start();
            Assert.True(await RefusedAsync(server));
        }

        private async Task<string> CompanyOnLegacyServerAsync(int companyNumber)
        {
            var manager = app.Services.GetRequiredService<ServerManagerService>();
            // Server 1 is created once per fixture, and later calls reuse it; its Url is the token
            // double's address, and AddCompanyAsync puts each company on server 1.
            if (manager.GetLegacyService(1) == null)
                await manager.CreateAsync(ServerRow(1, "Manual", legacyTokens.Url));
            return await app.AddCompanyAsync(companyNumber);
        }

        /// <summary>A call as 002's Web managers make it: server and company numbers and a token.</summary>
        private HttpRequestMessage LegacyRequest(HttpMethod method, string path, int companyNumber, object body = null, string token = null)
        {
            var request = new HttpRequestMessage(method, path);
            request.Headers.Add("LegacyServerNumber", "1");
            request.Headers.Add("CompanyNumber", companyNumber.ToString());
            // Each request gets a fresh token, since the double accepts a token only once.
            request.Headers.Add("Token", token ?? legacyTokens.IssueToken());
            if (body != null)
                request.Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            return request;
        }

        [Fact]
        public async Task LegacyUserUpdateMovesThePasswordToTheWebAccountListsTheCompanyAndRefusesASharedName()
        {
            var companyId = await CompanyOnLegacyServerAsync(5);
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
            {
                // "PASS" is the name the core refuses to turn into a web account below.
                db.UserCredential.Add(new UserCredential { Id = "jdoe", Password = "Secret#2024x" });
                db.UserCredential.Add(new UserCredential { Id = "PASS", Password = "Shared#2024x" });
                await db.SaveChangesAsync();
            }
            var client = app.CreateClient();

            var updated = await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/users/legacyUsers/update", 5, new { username = "jdoe" }));
            var refused = await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/users/legacyUsers/update", 5, new { username = "PASS" }));

            Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
            using (var scope = app.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
                var user = await users.FindByNameAsync("jdoe");
                Assert.True(await users.CheckPasswordAsync(user, "Secret#2024x"));
                // The account records server 1, the number sent in the request headers, as its
                // owner.
                Assert.Equal(1, user.OwnedByLegacyServer);
                // An Associate claim links the account to the company by its id.
                Assert.Contains(await users.GetClaimsAsync(user), c => c.Type == "Associate" && c.Value == companyId);
            }
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
                Assert.Equal("", (await db.UserCredential.AsNoTracking().FirstAsync(u => u.Id == "jdoe")).Password);

            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("You may not set a password on a legacy user", await refused.Content.ReadAsStringAsync());

            // the legacy server's login is now checked against the web account
            var login = await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/users/legacyUsers/login", 5, new { username = "jdoe", password = "Secret#2024x" }));
            // The wrong password lacks the last character of the right one.
            var wrongLogin = await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/users/legacyUsers/login", 5, new { username = "jdoe", password = "Secret#2024" }));
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, wrongLogin.StatusCode);
            var companies = JArray.Parse(await (await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/users/legacyUsers/companyList", 5, new { username = "jdoe" }))).Content.ReadAsStringAsync());
            // The company list holds exactly one company, number 5.
            Assert.Equal(5, (int)Assert.Single(companies)["number"]);
        }

        [Fact]
        public async Task AddedServerGetsTheProgramFilesAndItsHostStartsThereAndWaitsForItsAuthorization()
        {
            await app.AddUserAsync("servers@example.com", new System.Security.Claims.Claim("SystemAdmin", "true"));
            var client = app.CreateCookieClient();
            await CoreApp.SignInAsync(client, "servers@example.com");
            var directory = Path.Combine(Path.GetTempPath(), "calvatra-legacy-server-" + Guid.NewGuid().ToString("N"));
            // The folder is not created here; it is only recorded so that Dispose removes what the
            // add makes.
            folders.Add(directory);

            // legacyServerAdd names the host executable and the target directory; the checks below
            // show the program files copied there.
            var added = JObject.Parse(await (await client.PostAsJsonAsync("/graphql", new
            {
                query = "mutation($d: String) { legacyServerAdd(input: { directory: $d, number: 9, exe: \"LegacyServerHost\", dll: \"CalvaTra.Server.dll\", fmt: \"server.fmt\", par: \"server.par\", port: 4509, startup: MANUAL, shutdownTimeout: 1000 }) { id name } }",
                variables = new { d = directory }
            })).Content.ReadAsStringAsync());

            Assert.Null(added["errors"]);
            Assert.True(File.Exists(Path.Combine(directory, "LegacyServerHost")));
            // The copy includes the runtimes subtree, not just the top-level files.
            Assert.True(File.Exists(Path.Combine(directory, "runtimes", "unix", "lib", "net8.0", "System.Data.SqlClient.dll")));
            Assert.Contains("\"legacyServerNumber\" value=\"9\"", File.ReadAllText(Path.Combine(directory, "server.config")));
            // With no name given, the server is named after its folder.
            Assert.Equal(Path.GetFileName(directory), (string)added["data"]["legacyServerAdd"]["name"]);
            // The returned id finds the service in the manager with no reload in between.
            var server = app.Services.GetRequiredService<ServerManagerService>().GetRequiredService((string)added["data"]["legacyServerAdd"]["id"]);
            server.Start();
            Assert.True(await RefusedAsync(server));
            Assert.Contains("with code 2", server.GetOutput());
        }

        [Fact]
        public async Task SystemSetupUpdateRenamesTheCompany()
        {
            var companyId = await CompanyOnLegacyServerAsync(6);
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
            {
                // The setup record uses the fixed Id "#".
                db.SystemSetup.Add(new SystemSetup { Id = "#", Name = "Renamed In Setup" });
                await db.SaveChangesAsync();
            }

            // No body is sent: the call carries only the headers naming server 1 and company 6.
            var response = await app.CreateClient().SendAsync(LegacyRequest(HttpMethod.Post, "/api/companies/systemSetup/update", 6));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var scope = app.Services.CreateScope();
            var company = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Companies.AsNoTracking().FirstAsync(c => c.Id == companyId);
            Assert.Equal("Renamed In Setup", company.Name);
        }

        [Fact]
        public async Task LegacyServerCallWithATokenTheLegacyServerDidNotGiveIsRefused()
        {
            await CompanyOnLegacyServerAsync(7);

            // "not-given-out" was never issued, so the token double answers 404 for it.
            var response = await app.CreateClient().SendAsync(LegacyRequest(HttpMethod.Post, "/api/companies/systemSetup/update", 7, token: "not-given-out"));

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task LegacyServerBeatsReadsItsConnectionsGetsSignedLinksGeocodesAndReadsARental()
        {
            var companyId = await CompanyOnLegacyServerAsync(11);
            var client = app.CreateClient();
            using (var scope = app.Services.CreateScope())
                Assert.True((await scope.ServiceProvider.GetRequiredService<UserManager<User>>().CreateAsync(new User { UserName = "linkuser" })).Succeeded);
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
            {
                db.AddRange(new CalvaTra.DataModels.Contacts.ZipCode { Id = "10001", City = "NEW YORK", State = "NY" },
                    new CalvaTra.DataModels.Contacts.Vendor { Id = "V1", Name = "Supplier", StreetAddress = "12 Main Street", ZipCodeId = "10001" },
                    new CalvaTra.DataModels.Contacts.Customer { Id = "C1", Name = "Renter" },
                    new CalvaTra.DataModels.Rentals.Rental { Id = "R-42", Number = 42, CustomerId = "C1" });
                await db.SaveChangesAsync();
            }
            // Checks for a superuser role named user129 on the server.
            async Task<bool> RoleExistsAsync()
            {
                await using var connection = new Npgsql.NpgsqlConnection(CoreApp.ServerConnection + ";Database=postgres");
                await connection.OpenAsync();
                return (long)await new Npgsql.NpgsqlCommand("SELECT count(*) FROM pg_roles WHERE rolname = 'user129' AND rolsuper", connection).ExecuteScalarAsync() == 1;
            }
            // Records whether the role existed before, so the cleanup below drops roles only when
            // this test made them.
            var roleBefore = await RoleExistsAsync();

            Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/configuration/heartbeat", 11))).StatusCode);
            // The response is read with both camel-case and Pascal-case member names.
            var connections = JObject.Parse(await (await client.SendAsync(LegacyRequest(HttpMethod.Get, "/api/configuration/connectionStrings?fmtVersion=16.18", 11))).Content.ReadAsStringAsync());
            Assert.Contains(connections["companies"] ?? connections["Companies"], c => (string)(c["id"] ?? c["Id"]) == companyId);
            // Asking for the connection strings leaves the user129 superuser role in place.
            Assert.True(await RoleExistsAsync());
            if (!roleBefore)
                await using (var connection = new Npgsql.NpgsqlConnection(CoreApp.ServerConnection + ";Database=postgres"))
                {
                    await connection.OpenAsync();
                    // Both user0 and user129 are dropped.
                    await new Npgsql.NpgsqlCommand("DROP ROLE IF EXISTS user0; DROP ROLE IF EXISTS user129", connection).ExecuteNonQueryAsync();
                }

            // The signed link is for linkuser and leads to /client/user, with api set to false.
            var link = JObject.Parse(await (await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/authedredirects", 11, new { username = "linkuser", url = "/client/user", api = false }))).Content.ReadAsStringAsync());
            var browser = app.CreateCookieClient();
            // Only the path and query are used, since the test server answers in memory whatever
            // host the link names.
            var opened = await browser.GetAsync(new Uri((string)(link["url"] ?? link["Url"])).PathAndQuery);
            // The first visit signs the browser in and redirects to the link's target.
            Assert.Equal("/client/user", opened.Headers.Location.ToString());
            Assert.Equal("linkuser", (string)JObject.Parse(await browser.GetStringAsync("/client/user"))["userName"]);
            // A second visit to the same link answers 404: each link works once.
            Assert.Equal(HttpStatusCode.NotFound, (await browser.GetAsync(new Uri((string)(link["url"] ?? link["Url"])).PathAndQuery)).StatusCode);

            // Geocoding vendor V1 writes a location that splits "12 Main Street" into house number
            // "12" and street "Main Street".
            Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(LegacyRequest(HttpMethod.Post, "/api/geocoding/code/vendors/V1", 11))).StatusCode);
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId))
            {
                var location = await db.Locations.AsNoTracking().SingleAsync(l => l.VendorId == "V1");
                Assert.Equal(("12", "Main Street"), (location.HouseNumber, location.Street));
            }

            // The rental is looked up by its number, 42, and comes back with its Id "R-42".
            var rental = JObject.Parse(await (await client.SendAsync(LegacyRequest(HttpMethod.Get, "/api/rentals/invoicing/fromNumber/42", 11))).Content.ReadAsStringAsync());
            Assert.Equal("R-42", (string)(rental["id"] ?? rental["Id"]));
        }
    }
}
