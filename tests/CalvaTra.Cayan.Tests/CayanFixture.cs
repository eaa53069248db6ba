/*
 * Sets up the payment tests once per class. It creates a temporary directory, starts the
 * stubs/ExternalServices app on a free loopback port, and writes a server.config whose credit,
 * gift card, reporting and transport endpoints all point into that app's cayan route group. It
 * then starts a PlugInHost over those settings with invoice and item tables and seeds a merchant
 * for the transaction calls to name. Dispose stops the host, then the services, and then removes
 * the directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using CalvaTra.Server.Interfaces;
using LegacyServerHost;
using Microsoft.AspNetCore.Builder;

namespace CalvaTra.Cayan.Tests
{
    /// <summary>
    /// The plug-ins composed and started (behind the host's authorization) with the Cayan endpoints of
    /// server.config pointing at the Cayan route group of stubs/ExternalServices, started in process on
    /// a free loopback port.
    /// </summary>
    public class CayanFixture : IDisposable
    {
        // 001's Invoice (R: header fields 0..29, line fields 30..41) and Item (I) numbering
        public static readonly TableMetadata Invoice = new TableMetadata("R", "Invoice", 'R' << 8,
            Enumerable.Range(0, 30).Select(i => "F" + i).ToArray(), Enumerable.Range(30, 12).Select(i => "F" + i).ToArray(), 4);
        /// <summary>
        /// The constructor links invoice line field F30 to this table, and the line display test
        /// expects an item id recorded here to appear by its Description.
        /// </summary>
        public static readonly TableMetadata Item = new TableMetadata("I", "Item", 'I' << 8, new[] { "Id", "Description" });

        private readonly WebApplication services;

        public CayanFixture()
        {
            // A unique directory per fixture keeps one class's server.config apart from another's.
            Directory = Path.Combine(Path.GetTempPath(), "calvatra-cayan-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);

            var servicesPort = FreePort();
            // The app is started synchronously because a fixture constructor cannot await.
            services = CalvaTra.Stubs.ExternalServices.Program.CreateApp(new[] { "--urls", $"http://127.0.0.1:{servicesPort}" });
            services.StartAsync().GetAwaiter().GetResult();
            Services = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{servicesPort}/cayan/") };

            var cayan = $"http://127.0.0.1:{servicesPort}/cayan/";
            // Each of the four endpoint keys gets its own path under the services' cayan route,
            // and httpPort takes a second free port.
            File.WriteAllText(Path.Combine(Directory, "server.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                "    <add key=\"legacyServerNumber\" value=\"3\" />\n" +
                $"    <add key=\"httpPort\" value=\"{FreePort()}\" />\n" +
                "    <add key=\"httpHost\" value=\"127.0.0.1\" />\n" +
                "    <add key=\"webServerUri\" value=\"http://127.0.0.1:1/\" />\n" +
                $"    <add key=\"CreditSoap\" value=\"{cayan}credit\" />\n" +
                $"    <add key=\"GiftcardSoap\" value=\"{cayan}giftcard\" />\n" +
                $"    <add key=\"MustangReportingSoap\" value=\"{cayan}reporting\" />\n" +
                $"    <add key=\"TransportServiceSoap\" value=\"{cayan}transport\" />\n" +
                "  </appSettings>\n</configuration>\n");

            Host = new PlugInHost(Directory, AppContext.BaseDirectory, new[] { PlugInHost.DefaultTables[0], PlugInHost.DefaultTables[1], Invoice, Item }, 6);
            Host.Database.AddReference("R", "F30", Item);
            // The host is started only after the reference has been added.
            Host.Start();

            // Merchant Yard with site S1 and key K-1 uses the same three values CayanTests passes
            // to its Stage, Repeat, Refund, Void and gift card calls.
            Post("_data/merchants", new { Name = "Yard", SiteId = "S1", Key = "K-1" });
        }

        public string Directory { get; }
        public PlugInHost Host { get; }
        public HttpClient Services { get; }

        public string DeviceUrl(string id)
        {
            return new Uri(Services.BaseAddress, $"devices/{id}/v2/pos").ToString();
        }

        public void Post(string path, object value)
        {
            // Blocks and throws if the services answer with a non-success status.
            Services.PostAsJsonAsync(path, value).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Host.Dispose();
            services.StopAsync().GetAwaiter().GetResult();
            // A directory that cannot be deleted is left behind rather than failing disposal.
            try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
        }
    }
}
