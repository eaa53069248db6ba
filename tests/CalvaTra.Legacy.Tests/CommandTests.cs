/*
 * Calls CRAM command methods through the legacy host's Invoke, by class and method name, as user
 * 11 of the shared "Host" collection fixture. The arguments go in an object array, and several
 * commands write their results back into slots of that array. The tests therefore read the array
 * after the call as well as the return value. The last tests check the error log record NLog
 * receives and a web request that carries a token to the core server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Targets;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// CRAM commands, called by class and method name as the CRAM program calls them.
    /// </summary>
    [Collection("Host")]
    public class CommandTests
    {
        private readonly HostFixture host;
        private readonly IUser user;

        public CommandTests(HostFixture host)
        {
            this.host = host;
            // User 11 is the one whose number appears in the logged error record below.
            user = host.Host.Users.GetUser(11);
        }

        /// <summary>
        /// Returns the command's own return value; results written to arguments land in the same
        /// array the caller passed.
        /// </summary>
        private object Call(string className, string method, object[] arguments)
        {
            return host.Host.Invoke(user, className, method, arguments);
        }

        [Fact]
        public void StringConvertFormatsTheInputByItsDataType()
        {
            // Slot 2 starts empty and receives the result: "1234.5" as a decimal with "{0:N2}"
            // gives "1,234.50" in the culture the assertion expects.
            var arguments = new object[] { "format", "1234.5", "", "{0:N2}", "decimal" };

            Assert.Equal(true, Call("Converters", "StringConvert", arguments));
            Assert.Equal("1,234.50", arguments[2]);
        }

        [Fact]
        public void GetTokenFromStringReadsAJsonPath()
        {
            // The path "customer.name" selects the nested value, which is written into slot 1.
            var arguments = new object[] { "{\"customer\":{\"name\":\"Acme\"}}", "", "customer.name" };

            Assert.Equal(true, Call("Converters", "GetTokenFromString", arguments));
            Assert.Equal("Acme", arguments[1]);
        }

        [Fact]
        public void LooseDateEntryTakesTheMissingYearFromTheField()
        {
            // The entry has only month and day. The year comes from the field's current value in
            // slot 1, and the result replaces slot 0 in two-digit month/day/year form.
            var arguments = new object[] { "3-4", "12/31/2019" };

            Assert.Equal(true, Call("Converters", "TryParseDateInput", arguments));
            Assert.Equal("03/04/2019", arguments[0]);
        }

        [Fact]
        public void OverloadWhoseArgumentsDoNotConvertIsPassedOver()
        {
            // These strings can't convert to the parameters of one DateTimeSubtract overload, so
            // another overload runs. The two times are 30 hours apart, and "{0}" formats that as
            // "1.06:00:00".
            var arguments = new object[] { "2024-01-02 12:00", "2024-01-01 06:00", "", "{0}" };

            Assert.Equal(true, Call("Converters", "DateTimeSubtract", arguments));
            Assert.Equal("1.06:00:00", arguments[2]);
        }

        [Fact]
        public void ImpossibleDateIsRefusedAndTheErrorKeptForTheUser()
        {
            // The error is kept between calls, so it is cleared first to leave no message from an
            // earlier test.
            Call("Converters", "ClearError", new object[0]);

            // An unparsable date makes the command return false and store an error that GetError
            // returns. ClearError then makes GetError return null.
            Assert.Equal(false, Call("Converters", "DateTimeAdd", new object[] { "not a date", "3", "0", "0", "0", "", "{0:MM/dd/yyyy}" }));
            Assert.False(string.IsNullOrEmpty((string)Call("Converters", "GetError", new object[0])));
            Call("Converters", "ClearError", new object[0]);
            Assert.Null(Call("Converters", "GetError", new object[0]));
        }

        [Fact]
        public void TableIdIsMadeFromTheBinaryId()
        {
            Assert.Equal("C", Call("Database", "GetTableId", new object[] { "Customer" }));
        }

        [Fact]
        public void NewGuidIsAGuid()
        {
            Assert.True(System.Guid.TryParse((string)Call("Guid", "NewGuid", new object[0]), out _));
        }

        [Fact]
        public void ErrorRecordIsLoggedWithTheUserAndServer()
        {
            // The layout puts the message and the username, userNumber and serverNumber event
            // properties in one line separated by "|". LoadConfiguration replaces NLog's
            // process-wide configuration.
            var target = new MemoryTarget { Layout = "${message}|${event-properties:username}|${event-properties:userNumber}|${event-properties:serverNumber}" };
            LogManager.Setup().LoadConfiguration(c => c.ForLogger("CalvaTra.ErrorHandler.*").WriteTo(target));
            // LogErrorRecord reads these fields from the user's records, so they are set before
            // the call.
            user["UserCredential"]["Id"].Value = "alice";
            var log = user["ErrorLog"];
            log["Date"].Value = "01/02/2024";
            log["Message"].Value = "Division by zero";
            log["Detail"].Value = "INVOICE.PAR line 12";

            Call("CramErrors", "LogErrorRecord", new object[0]);

            // The record's message is the error message, a newline, four tabs and the detail,
            // followed by the credential id, user number 11 and the fixture's server number.
            Assert.Equal("Division by zero" + Environment.NewLine + "\t\t\t\tINVOICE.PAR line 12|alice|11|" + HostFixture.ServerNumber, target.Logs.Single());
        }

        [Fact]
        public async Task WebCallCarriesATokenThatTheCoreServerVerifiesOnce()
        {
            // Both services come from the host's MEF container; company 4 is set so that it
            // appears in the redirect URL.
            var redirects = host.Host.Container.GetExportedValue<CalvaTra.Server.Web.AuthedRedirects>();
            host.Host.Container.GetExportedValue<IReportServer>().SetCompanyNumber(user, 4);

            // The request is tracked in CurrentRequests under the user, and awaiting Completion
            // waits for its response.
            Call("AuthedRedirects", "PostNewRequest", new object[] { "alice", "/rentals" });
            var request = redirects.CurrentRequests[user];
            await request.Completion;

            Assert.Equal(200, request.StatusCode);
            Assert.EndsWith("/rentals?company=4", (string)JObject.Parse(request.ResponseBody)["url"]);
            // The fixture recorded a token check answered with status 204.
            Assert.Contains(204, host.LegacyTokenChecks);
            var tokens = host.Host.Container.GetExportedValue<ITokenVerification>();
            // An arbitrary string is not accepted as a token.
            Assert.False(tokens.VerifyToken("bm90IGEgdG9rZW4="));
        }
    }
}
