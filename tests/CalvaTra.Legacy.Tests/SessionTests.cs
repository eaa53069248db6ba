/*
 * Exercises the legacy server's HTTP session API through the shared host: login by password or by
 * an API token, input posted as JSON actions, and output collected by long polling. Tests also
 * inspect host state directly, through Users and the exported IReportServer. Because the fixture
 * is shared, sessions opened by one test may still hold users when another test runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    [Collection("Host")]
    public class SessionTests
    {
        private readonly HostFixture host;

        public SessionTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public async Task LoginOpensASessionOnAFreeManagedUserAndLoadsTheStartScreen()
        {
            var login = await host.Client.Login("alice", "secret");

            // A session id is exactly 64 lowercase hex characters.
            Assert.Matches("^[0-9a-f]{64}$", (string)login["id"]);
            var user = host.Host.Users.GetUser((int)login["user"]);
            Assert.True(user.IsManaged);
            Assert.Equal("alice", (string)user["UserCredential"]["Id"].Value);
            // After login, the start screen arrives as a screenChanged command whose path is "*".
            var output = await host.Client.PollUntil((string)login["id"], o => o.IsCommand("screenChanged"));
            Assert.Contains(output, o => o.IsCommand("screenChanged") && (string)o["data"]["path"] == "*");
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            var response = await host.Client.PostJson("client", JObject.FromObject(new { userId = "alice", password = "wrong" }));

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task InputIsAnsweredThroughTheLongPoll()
        {
            var id = (string)(await host.Client.Login("bob", "hunter2"))["id"];

            // Both actions go in one array: a field change on table C, then the "dm" command with
            // one argument. The server answers the post with 204, and the results come later
            // through the poll.
            var input = new JArray(
                JObject.FromObject(new { action = "change", table = "C", field = "Terms", value = "N30" }),
                JObject.FromObject(new { action = "command", command = "dm", arguments = new[] { "Saved" } }));
            var response = await host.Client.PostJson($"client/{id}/input", input);
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);

            var output = await host.Client.PollUntil(id, o => o.IsCommand("displayMessage"));
            var record = output.Single(o => (string)o["type"] == "data");
            Assert.Equal("Customer", (string)record["data"]["tableName"]);
            Assert.True((bool)record["data"]["isChanged"]);
            // Terms refers to a record of table T, which goes out with it.
            Assert.Equal("Net 30 days", (string)record["data"]["header"]["Terms"]["header"]["Description"]);
            Assert.Equal("Saved", (string)output.Single(o => o.IsCommand("displayMessage"))["data"]["message"]);
        }

        [Fact]
        public async Task InputNamingNoFieldIsRefused()
        {
            var id = (string)(await host.Client.Login("bob", "hunter2"))["id"];

            // Naming a field that table C does not have is refused at once with 400.
            var response = await host.Client.PostJson($"client/{id}/input", JObject.FromObject(new { action = "change", table = "C", field = "Nothing", value = "x" }));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        [Fact]
        public async Task ClosedSessionIsGone()
        {
            var id = (string)(await host.Client.Login("alice", "secret"))["id"];

            Assert.Equal(HttpStatusCode.OK, (await host.Client.PostAsync($"client/{id}/close", null)).StatusCode);
            // Once a session is closed, polling its id answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await host.Client.PostAsync($"client/{id}/poll", null)).StatusCode);
        }

        [Fact]
        public async Task IdleSessionExpiresAfterAMinute()
        {
            var id = (string)(await host.Client.Login("alice", "secret"))["id"];

            // Waits 67 seconds, past the minute in the test's name, with no request, so the
            // session is gone by the next poll.
            await Task.Delay(TimeSpan.FromSeconds(67));

            Assert.Equal(HttpStatusCode.NotFound, (await host.Client.PostAsync($"client/{id}/poll", null)).StatusCode);
        }

        [Fact]
        public async Task ApiTokenIsVerifiedWithTheCoreServerAndSetsTheCompany()
        {
            var token = host.IssueApiToken();

            // The token is verified with the core app, which removes it. User number 15 and
            // company 5 are then applied to the session.
            var response = await host.Client.PostJson("client", JObject.FromObject(new { userId = "web", apiToken = token, userNumber = 15, companyNumber = 5 }));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var user = host.Host.Users.GetUser(15);
            Assert.Equal(15, (int)JObject.Parse(await response.Content.ReadAsStringAsync())["user"]);
            Assert.Equal(5, host.Host.Container.GetExportedValue<IReportServer>().GetCompanyNumber(user));
            // each token is good once
            var again = await host.Client.PostJson("client", JObject.FromObject(new { userId = "web", apiToken = token, userNumber = 15 }));
            Assert.Equal(HttpStatusCode.Unauthorized, again.StatusCode);
        }

        [Fact]
        public async Task LoginWithoutAFreeUserListsWhoIsLoggedIn()
        {
            await host.Client.Login("alice", "secret");
            // The first token login claims user number 16.
            var first = await host.Client.PostJson("client", JObject.FromObject(new { userId = "first", apiToken = host.IssueApiToken(), userNumber = 16 }));
            Assert.Equal(HttpStatusCode.OK, first.StatusCode);

            var second = await host.Client.PostJson("client", JObject.FromObject(new { userId = "second", apiToken = host.IssueApiToken(), userNumber = 16 }));

            // A second login asking for the same user number 16 fails with 500. The body holds
            // "not available" and a loggedIn list of the sessions holding users.
            Assert.Equal(HttpStatusCode.InternalServerError, second.StatusCode);
            var body = JObject.Parse(await second.Content.ReadAsStringAsync());
            Assert.Equal("not available", (string)body["error"]);
            // dedicated users (a user number asked for) are not offered for replacing
            Assert.Contains(body["loggedIn"], s => (string)s["user"] == "alice");
            Assert.DoesNotContain(body["loggedIn"], s => (string)s["user"] == "first");
        }
    }
}
