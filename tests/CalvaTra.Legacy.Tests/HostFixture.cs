/*
 * Builds the shared environment for the "Host" collection: a temporary directory with a
 * server.config, a small ASP.NET Core app on a second loopback port that plays the core web
 * server, and a PlugInHost composed with four tables, two accounts and one Terms record. Tests put
 * API tokens into ApiTokens, and the legacy server confirms them through the core app's
 * /api/tokens/verify. The core app's /api/authedredirects confirms a legacy token by calling the
 * legacy server's /tokens/verify and logs each answer in LegacyTokenChecks. xUnit builds the
 * fixture once for the collection and disposes it afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Server.Interfaces;
using LegacyServerHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// The plug-ins composed and started once for the tests (behind the host's authorization),
    /// with a test double of the core web server on loopback that issues API tokens and checks
    /// the legacy server's tokens back with it.
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// Written into server.config; the verify endpoint accepts only tokens sent with this
        /// number.
        /// </summary>
        public const string ServerNumber = "7";

        /// <summary>
        /// The third argument shifts the character code left by 8 bits ('C' is 67, which gives
        /// 17152).
        /// </summary>
        public static readonly TableMetadata Customer = new TableMetadata("C", "Customer", 'C' << 8, new[] { "Number", "Name", "Terms" }, new[] { "Item", "Quantity" }, 3);
        public static readonly TableMetadata Terms = new TableMetadata("T", "Terms", 'T' << 8, new[] { "Code", "Description" });

        /// <summary>
        /// Kept so that Dispose can stop the core app.
        /// </summary>
        private readonly WebApplication core;

        public HostFixture()
        {
            Directory = Path.Combine(Path.GetTempPath(), "calvatra-legacy-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);

            // Two separate free ports: HttpPort is for the legacy server, and corePort is for the
            // core app.
            HttpPort = FreePort();
            var corePort = FreePort();

            // The core app is listening before the plug-ins, which are given its address in
            // webServerUri, are started.
            core = StartCore(corePort);

            // The settings file goes into the same directory that is then passed to PlugInHost.
            File.WriteAllText(Path.Combine(Directory, "server.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                $"    <add key=\"legacyServerNumber\" value=\"{ServerNumber}\" />\n" +
                $"    <add key=\"httpPort\" value=\"{HttpPort}\" />\n" +
                "    <add key=\"httpHost\" value=\"127.0.0.1\" />\n" +
                $"    <add key=\"webServerUri\" value=\"http://127.0.0.1:{corePort}/\" />\n" +
                "  </appSettings>\n</configuration>\n");

            var tables = new[] { PlugInHost.DefaultTables[0], PlugInHost.DefaultTables[1], Customer, Terms };
            Host = new PlugInHost(Directory, AppContext.BaseDirectory, tables, 6);
            Host.Auth.AddAccount("alice", "secret");
            Host.Auth.AddAccount("bob", "hunter2");
            // This links field Terms of table C to the Terms table, so record data sent for C
            // carries the referenced T record. SessionTests reads "Net 30 days" through it.
            Host.Database.AddReference("C", "Terms", Terms);
            Host.Database.AddRecord("T", "N30", "Net 30 days");
            Host.Start();

            // Relative paths such as "client" resolve against this base address on the legacy
            // server's port.
            Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{HttpPort}/"), Timeout = TimeSpan.FromSeconds(30) };
        }

        public string Directory { get; }
        public int HttpPort { get; }
        public PlugInHost Host { get; }
        public HttpClient Client { get; }

        /// <summary>API tokens the core server issued and has not yet seen back.</summary>
        public ConcurrentDictionary<string, bool> ApiTokens { get; } = new ConcurrentDictionary<string, bool>();

        /// <summary>What the core server's check of each legacy token with /tokens/verify answered.</summary>
        public ConcurrentQueue<int> LegacyTokenChecks { get; } = new ConcurrentQueue<int>();

        /// <summary>
        /// The token is 32 hex digits. It is registered here and removed by its first successful
        /// verify, so each token works once.
        /// </summary>
        public string IssueApiToken()
        {
            var token = Guid.NewGuid().ToString("N");
            ApiTokens[token] = true;
            return token;
        }

        private WebApplication StartCore(int port)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();

            // Answers 204 only when the server number matches and the token is still registered.
            // TryRemove consumes the token, so a second check of it gets 404.
            app.MapPost("/api/tokens/verify", async (HttpContext context) =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                var valid = (string)body["legacyServerNumber"] == ServerNumber && ApiTokens.TryRemove((string)body["token"], out _);
                return Results.StatusCode(valid ? 204 : 404);
            });

            // Checks the caller's Token header by posting it back to the legacy server. Any status
            // other than 204 becomes a 401. Otherwise it returns a URL that expires a minute
            // later, with the company appended: a url "x" with CompanyNumber 5 gives
            // "x?company=5".
            app.MapPost("/api/authedredirects", async (HttpContext context) =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                using (var client = new HttpClient())
                {
                    var check = new JObject(new JProperty("token", context.Request.Headers["Token"].ToString()));
                    var response = await client.PostAsync($"http://127.0.0.1:{HttpPort}/tokens/verify", new StringContent(check.ToString(), Encoding.UTF8, "application/json"));
                    // Each answer is logged before the 401 decision, so refused checks are also
                    // recorded.
                    LegacyTokenChecks.Enqueue((int)response.StatusCode);
                    if (response.StatusCode != HttpStatusCode.NoContent)
                        return Results.StatusCode(401);
                }
                return Results.Json(new { expires = DateTime.UtcNow.AddMinutes(1), url = (string)body["url"] + "?company=" + context.Request.Headers["CompanyNumber"] });
            });

            // The app is started synchronously because it is started from the constructor, which
            // cannot await.
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Binding port 0 lets the operating system choose a free loopback port. The listener is
        /// then stopped, and the port number is returned for another server to bind.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Disposes the client first, then the plug-ins, then the core app. Errors from deleting
        /// the directory (IOException) are swallowed, so cleanup never fails the run.
        /// </summary>
        public void Dispose()
        {
            Client.Dispose();
            Host.Dispose();
            core.StopAsync().GetAwaiter().GetResult();
            try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Ties the "Host" collection name to HostFixture. Every class tagged with it shares one
    /// fixture, and their tests do not run in parallel with each other.
    /// </summary>
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
