/*
 * Serves the web client in three setups, each with its own settings: static files from a
 * directory, GETs proxied to another server, and HTTPS with a PFX certificate. WithPlugIns writes
 * the settings into the process's server.config, starts a separate PlugInHost on a free port, runs
 * the test body, and puts the file back. The tests share a collection with parallelization
 * disabled, so they never overlap the shared host.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using LegacyServerHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// The HTTP plug-in reads its settings from server.config once at start-up, so these tests start
    /// the plug-ins with their own settings, after the shared host's collection has finished (a
    /// collection that is not run in parallel runs after the others).
    /// </summary>
    [CollectionDefinition("Own settings", DisableParallelization = true)]
    public class OwnSettingsCollection
    {
    }

    /// <summary>Serving the web client: static files or reverse proxy, and HTTPS.</summary>
    [Collection("Own settings")]
    public class WebClientServingTests
    {
        [Fact]
        public async Task StaticDirectoryServesIndexHtmlGzipped()
        {
            var files = Directory.CreateTempSubdirectory("calvatra-static-").FullName;
            File.WriteAllText(Path.Combine(files, "index.html"), "<html>CalvaTra</html>");
            try
            {
                // The static directory holds only index.html, which is expected to be served for
                // the root path.
                await WithPlugIns($"<add key=\"httpStaticDir\" value=\"{files}\" />", async port =>
                {
                    using (var client = new HttpClient())
                    {
                        var response = await client.GetAsync($"http://127.0.0.1:{port}/");

                        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                        Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
                        // The default HttpClient neither asks for nor undoes compression, so the
                        // gzip body is decompressed by hand before it is compared.
                        Assert.Contains("gzip", response.Content.Headers.ContentEncoding);
                        using (var reader = new StreamReader(new GZipStream(await response.Content.ReadAsStreamAsync(), CompressionMode.Decompress)))
                            Assert.Equal("<html>CalvaTra</html>", reader.ReadToEnd());
                    }
                });
            }
            finally
            {
                Directory.Delete(files, true);
            }
        }

        [Fact]
        public async Task WithoutStaticDirectoryGetsAreProxiedToTheProxyUrl()
        {
            var upstreamPort = HostFixture.FreePort();
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{upstreamPort}");
            var upstream = builder.Build();
            // The upstream echoes the last path segment and the X-Client header, which proves both
            // the mapped path and the forwarded header.
            upstream.MapGet("/app/{name}", (string name, HttpContext context) => Results.Text("upstream " + name + " " + context.Request.Headers["X-Client"], "text/plain"));
            await upstream.StartAsync();
            try
            {
                // The proxy URL ends in /app/, so a request for /main.js reaches the upstream as
                // /app/main.js and comes back as "upstream main.js browser".
                await WithPlugIns($"<add key=\"httpProxyUrl\" value=\"http://127.0.0.1:{upstreamPort}/app/\" />", async port =>
                {
                    using (var client = new HttpClient())
                    {
                        var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{port}/main.js");
                        request.Headers.Add("X-Client", "browser");
                        var response = await client.SendAsync(request);

                        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                        Assert.Equal("upstream main.js browser", await response.Content.ReadAsStringAsync());
                    }
                });
            }
            finally
            {
                await upstream.StopAsync();
            }
        }

        [Fact]
        public async Task ConfiguredCertificateServesHttpsOverTls12()
        {
            var certificates = Directory.CreateTempSubdirectory("calvatra-https-").FullName;
            var pfx = Path.Combine(certificates, "server.pfx");
            string thumbprint;
            using (var key = RSA.Create(2048))
            using (var certificate = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)))
            {
                File.WriteAllBytes(pfx, certificate.Export(X509ContentType.Pfx, "pfx-password"));
                thumbprint = certificate.Thumbprint;
            }

            try
            {
                await WithPlugIns($"<add key=\"httpsCertificate\" value=\"{pfx}\" /><add key=\"httpsCertificatePassword\" value=\"pfx-password\" />", async port =>
                {
                    string presented = null;
                    // The client allows only TLS 1.2 and accepts any certificate, but it records
                    // the thumbprint presented, so the test can check that the configured
                    // certificate was the one served.
                    var handler = new HttpClientHandler
                    {
                        SslProtocols = SslProtocols.Tls12,
                        ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                        {
                            presented = certificate.Thumbprint;
                            return true;
                        }
                    };
                    using (var client = new HttpClient(handler))
                    {
                        // An OPTIONS request to /client gets 200 with Access-Control-Allow-Origin
                        // "*".
                        var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Options, $"https://127.0.0.1:{port}/client"));

                        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                        Assert.Equal("*", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Origin")));
                        Assert.Equal(thumbprint, presented);
                    }
                });
            }
            finally
            {
                Directory.Delete(certificates, true);
            }
        }

        /// <summary>
        /// Starts the plug-ins with these appSettings added. The process reads server.config from
        /// the first path a host gave it (the shared host's, once that has run), so the settings are
        /// written there and the file is put back afterwards.
        /// </summary>
        private static async Task WithPlugIns(string settings, Func<int, Task> test)
        {
            // Uses the app domain's APP_CONFIG_FILE when it is set. Otherwise it uses a
            // server.config under a fresh temporary directory.
            var config = AppDomain.CurrentDomain.GetData("APP_CONFIG_FILE") as string
                ?? Path.Combine(Path.GetTempPath(), "calvatra-legacy-" + Guid.NewGuid().ToString("N"), "server.config");
            var directory = Path.GetDirectoryName(config);
            // Whether the directory existed and what the file held are recorded first, so the
            // finally block can undo exactly what was changed.
            var createdDirectory = !Directory.Exists(directory);
            var original = File.Exists(config) ? File.ReadAllText(config) : null;

            // Each run gets its own free port, which the test body receives.
            var port = HostFixture.FreePort();
            Directory.CreateDirectory(directory);
            File.WriteAllText(config,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                $"    <add key=\"legacyServerNumber\" value=\"{HostFixture.ServerNumber}\" />\n" +
                $"    <add key=\"httpPort\" value=\"{port}\" />\n" +
                "    <add key=\"httpHost\" value=\"127.0.0.1\" />\n" +
                $"    {settings}\n" +
                "  </appSettings>\n</configuration>\n");
            try
            {
                // The using block disposes the plug-ins before the settings file is restored.
                using (var host = new PlugInHost(directory, AppContext.BaseDirectory, PlugInHost.DefaultTables, 2))
                {
                    host.Start();
                    await test(port);
                }
            }
            finally
            {
                // The original contents are written back if there were any. Otherwise a directory
                // created here is removed whole, or only the file is deleted from a directory that
                // already existed.
                if (original != null)
                    File.WriteAllText(config, original);
                else if (createdDirectory)
                    Directory.Delete(directory, true);
                else
                    File.Delete(config);
                // Drops the cached appSettings, so the next read sees the restored file and not
                // the settings of this run.
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
