/*
 * OutsideApp starts the stub external-services web app on a loopback port picked by the system. It
 * points the main program's Plaid settings at that stub and sets a Google map provider and key.
 * SettingsTests uses it to check three things: a Plaid public token can be exchanged only once,
 * the map key comes from configuration, and the logging-configuration mutation writes its file and
 * reloads NLog. The stub lives as long as the fixture and is disposed after the main host.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ExternalServicesProgram = CalvaTra.Stubs.ExternalServices.Program;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>The program with Plaid served by stubs/ExternalServices and a Google map integration set.</summary>
    public class OutsideApp : GraphQLApp
    {
        /// <summary>
        /// Owned by this fixture; started in the constructor and disposed in Dispose.
        /// </summary>
        private readonly WebApplication outside;

        public string OutsideUrl { get; }

        /// <summary>
        /// The stub is started synchronously here because ConfigureWebHost reads OutsideUrl. The
        /// address must therefore be known before the main host is built.
        /// </summary>
        public OutsideApp()
        {
            // Port 0 lets the system choose a free port; the real address is only known after the
            // start.
            outside = ExternalServicesProgram.CreateApp(new[] { "--urls=http://127.0.0.1:0" });
            outside.StartAsync().GetAwaiter().GetResult();
            // The first bound address, read from IServerAddressesFeature, becomes the base URL
            // used for the Plaid setting and the token call in the test.
            OutsideUrl = outside.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            // Plaid requests from the program go to the stub's /plaid/ routes. The client id and
            // secret match those the test uses to create its token.
            builder.UseSetting("Plaid:Url", OutsideUrl + "/plaid/");
            builder.UseSetting("Plaid:ClientId", "client-1");
            builder.UseSetting("Plaid:Secret", "secret-1");
            builder.UseSetting("Map:Provider", "google");
            builder.UseSetting("Map:ApiKey", "map-key-1");
        }

        /// <summary>
        /// The base host is disposed first, then the stub; the stub is only disposed on an explicit
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                outside.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }

    /// <summary>Plaid token exchange, the map key and the logging configuration.</summary>
    public class SettingsTests : IClassFixture<OutsideApp>
    {
        private readonly OutsideApp app;

        public SettingsTests(OutsideApp app) => this.app = app;

        [Fact]
        public async Task PlaidTokenIsExchangedOnceAndTheMapKeyComesFromItsIntegration()
        {
            // A plain HttpClient talks to the stub directly to create a sandbox public token,
            // using the same client id and secret the program is configured with.
            using var plaid = new HttpClient();
            var created = await plaid.PostAsJsonAsync(app.OutsideUrl + "/plaid/sandbox/public_token/create", new { client_id = "client-1", secret = "secret-1", institution_id = "ins_1" });
            var token = (string)JsonNode.Parse(await created.Content.ReadAsStringAsync())["public_token"];
            var client = await app.AdminClientAsync(await app.Company);
            const string exchange = "mutation($t: String) { plaidExchangeToken(publicKey: $t) }";

            // The same token is sent twice: the first exchange must succeed, and the second must
            // come back with GraphQL errors. Only the presence of errors is checked.
            var first = await GraphQLApp.PostAsync(client, exchange, new { t = token });
            var again = await GraphQLApp.PostAsync(client, exchange, new { t = token });
            var key = await GraphQLApp.PostAsync(client, "{ mapApiKey }");

            Assert.True((bool)first["data"]["plaidExchangeToken"], GraphQLApp.Errors(first));
            Assert.NotNull(again["errors"]);
            Assert.Equal("map-key-1", (string)key["data"]["mapApiKey"]);
        }

        [Fact]
        public async Task NLogConfigIsWrittenAndReloaded()
        {
            // The mutation is expected to write this file. The finally block deletes it so that
            // later runs start without it.
            var file = Path.Combine(AppContext.BaseDirectory, "NLog.local.config");
            var config = "<nlog><variable name=\"graphqlTest\" value=\"on\" /></nlog>";
            try
            {
                // No company id is passed, so no CompanyId header is sent.
                var result = await GraphQLApp.PostAsync(await app.AdminClientAsync(), "mutation($c: String) { updateNLogConfig(config: $c) { success } }", new { c = config });

                Assert.True((bool)result["data"]["updateNLogConfig"]["success"], GraphQLApp.Errors(result));
                Assert.Equal(config, File.ReadAllText(file));
                // Checks that the live NLog configuration now holds the variable, so the file was
                // loaded and not only written; a null event is enough to render a constant value.
                Assert.Equal("on", NLog.LogManager.Configuration.Variables["graphqlTest"].Render(NLog.LogEventInfo.CreateNullEvent()));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
