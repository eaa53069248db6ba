/*
 * Drives the GraphQL endpoint through a shared GraphQLApp fixture to check sign-in and the
 * authorization policies. Clients come in as the admin, as a plain user, by bearer token or
 * anonymously, and the tests read permission fields and error codes from the JSON reply. Failed
 * sign-ins and refused password resets come back as a success flag in data. A missing login or
 * policy comes back as an entry in errors carrying an extensions code. The fixture is shared by
 * every test in the class, so each test adds users under names of its own.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>Sign-in over GraphQL and the permission fields, through the policy bridge.</summary>
    public class AccessTests : IClassFixture<GraphQLApp>
    {
        /// <summary>
        /// One fixture instance serves the whole class through IClassFixture.
        /// </summary>
        private readonly GraphQLApp app;

        public AccessTests(GraphQLApp app) => this.app = app;

        [Fact]
        public async Task SigninGivesATokenAndTheCookieThatOpensTheFieldsTheUserMayRead()
        {
            var client = await app.AdminClientAsync(await app.Company);
            // The assert message comes from GraphQLApp.Errors, so a failure shows the server's
            // errors.
            var result = await GraphQLApp.PostAsync(client, "{ canViewCustomers canViewInvoices canViewDispatcher canViewBankStatementReconciliation }");
            Assert.True(result["errors"] == null, GraphQLApp.Errors(result));
            Assert.True((bool)result["data"]["canViewDispatcher"]);

            // A fresh client carries no sign-in. The unknown user gets success false and a message
            // in data, not a GraphQL error.
            var signin = await GraphQLApp.PostAsync(app.CreateClient(), "mutation { signin(username: \"nobody\", password: \"x\") { success message jwt } }");
            Assert.False((bool)signin["data"]["signin"]["success"]);
            Assert.Equal("Invalid username or password.", (string)signin["data"]["signin"]["message"]);
        }

        [Fact]
        public async Task PoliciesRefuseAnonymousCallersAndUsersWithoutThePolicy()
        {
            var anonymous = await GraphQLApp.PostAsync(app.CreateClient(), "{ canViewCustomers }");
            // With no cookie or token, the first error's extensions code is
            // AUTH_NOT_AUTHENTICATED.
            Assert.Equal("AUTH_NOT_AUTHENTICATED", (string)anonymous["errors"][0]["extensions"]["code"]);

            await app.AddUserAsync("clerk@example.com");
            // The clerk is added with no extra claims, so it is signed in yet lacks the policies
            // behind canViewCustomers and policies.
            var clerk = await app.SignedInClientAsync("clerk@example.com", await app.Company);
            var refused = await GraphQLApp.PostAsync(clerk, "{ canViewCustomers policies { id } }");
            Assert.Equal("AUTH_NOT_AUTHORIZED", (string)refused["errors"][0]["extensions"]["code"]);

            // The fields written with ASP.NET Core's [Authorize] keep their policy too.
            var backup = await GraphQLApp.PostAsync(clerk, "mutation { systemBackupRun { success } }");
            Assert.Equal("AUTH_NOT_AUTHORIZED", (string)backup["errors"][0]["extensions"]["code"]);
        }

        [Fact]
        public async Task AnUpdatedUserSignsInUnderTheNewNameOnly()
        {
            var user = await app.AddUserAsync("before@example.com");
            var admin = await app.AdminClientAsync(await app.Company);

            // Changes the username and email together, passing the user's id as a variable.
            var updated = await GraphQLApp.PostAsync(admin, "mutation($id: String!) { userUpdate(input: { id: $id, username: \"after@example.com\", email: \"after@example.com\" }) { userName } }", new { id = user.Id });

            Assert.True(updated["errors"] == null, GraphQLApp.Errors(updated));
            await app.SignedInClientAsync("after@example.com");
            // The old name, tried with Secret-Pass1 (the password these tests sign in with), must
            // now fail.
            var old = await GraphQLApp.PostAsync(app.CreateClient(), "mutation { signin(username: \"before@example.com\", password: \"Secret-Pass1\") { success } }");
            Assert.False((bool)old["data"]["signin"]["success"]);

            // A name another user already holds is refused, not reported as saved.
            var other = await app.AddUserAsync("other@example.com");
            var taken = await GraphQLApp.PostAsync(admin, "mutation($id: String!) { userUpdate(input: { id: $id, username: \"after@example.com\", email: \"other@example.com\" }) { userName } }", new { id = other.Id });
            Assert.True(taken["errors"] != null, taken.ToJsonString());
        }

        [Fact]
        public async Task APasswordResetToAPasswordTheRulesRefuseFailsAndKeepsTheOldPassword()
        {
            var user = await app.AddUserAsync("reset@example.com");
            var admin = await app.AdminClientAsync(await app.Company);

            // The password "short" is expected to break the password rules.
            var reset = await GraphQLApp.PostAsync(admin, "mutation($id: String!) { userPasswordReset(id: $id, password: \"short\") { success } }", new { id = user.Id });

            Assert.True(reset["errors"] == null, GraphQLApp.Errors(reset));
            // The refusal comes as success false with no errors. The sign-in below with
            // Secret-Pass1 shows the old password still works.
            Assert.False((bool)reset["data"]["userPasswordReset"]["success"]);
            var signin = await GraphQLApp.PostAsync(app.CreateClient(), "mutation { signin(username: \"reset@example.com\", password: \"Secret-Pass1\") { success } }");
            Assert.True((bool)signin["data"]["signin"]["success"]);
        }

        [Fact]
        public async Task TheSigninTokenSignsInARequestWithoutTheCookie()
        {
            // The SystemAdmin claim is what lets this user read canViewCustomers below, where the
            // clerk without it is refused.
            await app.AddUserAsync("bearer@example.com", new Claim("SystemAdmin", "true"));
            var signin = await GraphQLApp.PostAsync(app.CreateClient(), "mutation { signin(username: \"bearer@example.com\", password: \"Secret-Pass1\") { jwt } }");
            // A new client with no cookie, so only the Bearer token and the CompanyId header
            // identify the caller.
            var client = app.CreateClient();
            client.DefaultRequestHeaders.Add("CompanyId", await app.Company);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)signin["data"]["signin"]["jwt"]);

            var result = await GraphQLApp.PostAsync(client, "{ canViewCustomers }");

            Assert.True(result["errors"] == null, GraphQLApp.Errors(result));
        }
    }
}
