/*
 * Sends a batch of CRAM dispatch codes as command input for a logged-in web client session. It
 * then polls the client's output until the last expected command arrives. The test checks the CORS
 * preflight, the order of the commands the client receives and the data several of them carry.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>The display commands of the CRAM program (dispatches), as the web client receives them.</summary>
    [Collection("Host")]
    public class DispatchTests
    {
        private readonly HostFixture host;

        public DispatchTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public async Task EachDispatchReachesTheClientAsItsCommand()
        {
            // An OPTIONS request to "client" must answer 200 with a wildcard
            // Access-Control-Allow-Origin header.
            var preflight = await host.Client.SendAsync(new HttpRequestMessage(HttpMethod.Options, "client"));
            Assert.Equal(HttpStatusCode.OK, preflight.StatusCode);
            Assert.Equal("*", preflight.Headers.GetValues("Access-Control-Allow-Origin").Single());
            var id = (string)(await host.Client.Login("bob", "hunter2"))["id"];
            // Each entry is a dispatch code and its arguments. Going by position, their order
            // matches the expected command names below, from "cs" as companyStart to "ts" as
            // tabScreens.
            var commands = new (string Code, string[] Arguments)[]
            {
                ("setActiveTable", new[] { "C", "1", "2" }), ("cs", new string[0]), ("di", new[] { "KY", "Sure?" }),
                ("el", new[] { "http://example.test/", "a" }), ("li", new[] { "Name", "20" }), ("im", new[] { "w", "n", "v", "1" }),
                ("is", new string[0]), ("ch", new[] { "Card" }), ("sm", new[] { "1", "50", "Half" }), ("si", new[] { "/x" }),
                ("N", new[] { "Sub" }), ("cn", new[] { "01 Title" }), ("lr", new[] { "a", "b" }), ("ts", new[] { "2BAOne,BTwo" })
            };

            // All commands go in one JSON array of "command" actions, and the input endpoint
            // answers 204.
            var response = await host.Client.PostJson($"client/{id}/input",
                new JArray(commands.Select(c => JObject.FromObject(new { action = "command", command = c.Code, arguments = c.Arguments }))));
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);

            // tabScreens comes from the last dispatch sent, so the output is polled until it
            // appears.
            var output = await host.Client.PollUntil(id, o => o.IsCommand("tabScreens"));
            // Takes the data of the last output with that command name.
            JToken Data(string name) => output.Last(o => o.IsCommand(name))["data"];
            // Only "command" outputs are compared, and screenChanged entries with path "*" are
            // left out, so only the screenChanged from the "si" dispatch is counted.
            Assert.Equal(new[] { "setActiveTable", "companyStart", "dialog", "externalLink", "input", "instantMessage", "invalidScreen",
                "paymentProcessing", "progress", "screenChanged", "screenSubTitle", "screenTitle", "searchResult", "tabScreens" },
                output.Where(o => (string)o["type"] == "command" && !((string)o["command"] == "screenChanged" && (string)o["data"]["path"] == "*")).Select(o => (string)o["command"]));
            Assert.Equal(new[] { "ok", "yes" }, Data("dialog")["buttons"].ToObject<string[]>());
            // The link is the first argument joined with the second.
            Assert.Equal("http://example.test/a", (string)Data("externalLink")["link"]);
            Assert.Equal(20, (int)Data("input")["maxLength"]);
            Assert.Equal(0.5, (double)Data("progress")["percent"]);
            // The title name is the argument without its leading "01 ".
            Assert.Equal("Title", (string)Data("screenTitle")["name"]);
            Assert.Equal(1, (int)Data("tabScreens")["index"]);
            Assert.Equal(new[] { "One", "Two" }, Data("tabScreens")["tabs"].Select(t => (string)t["name"]));
        }
    }
}
