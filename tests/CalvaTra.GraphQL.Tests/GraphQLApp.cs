using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Tests;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>
    /// The real program with a company (its database made from the company model) and a system
    /// administrator; requests go to /graphql.
    /// </summary>
    public class GraphQLApp : CoreApp
    {
        private Task<string> company;
        private Task<string> migratedCompany;

        protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            // Errors carry the exception, so a failing test shows it.
            builder.ConfigureServices(services => services.AddGraphQL().ModifyRequestOptions(o => o.IncludeExceptionDetails = true));
        }

        public Task<string> Company => company ??= AddCompanyAsync(1);

        /// <summary>A company whose database the migration chain made, as the program makes one.</summary>
        public Task<string> MigratedCompany => migratedCompany ??= AddCompanyAsync(2, migrate: true);

        /// <summary>
        /// A client signed in through the signin mutation (its cookie), sending the company in the
        /// CompanyId header.
        /// </summary>
        public async Task<HttpClient> SignedInClientAsync(string name, string companyId = null)
        {
            var client = CreateCookieClient();
            var result = await PostAsync(client, "mutation($u: String!, $p: String!) { signin(username: $u, password: $p) { success jwt } }",
                new { u = name, p = "Secret-Pass1" });
            Assert.True((bool)result["data"]["signin"]["success"], result.ToJsonString());
            if (companyId != null)
                client.DefaultRequestHeaders.Add("CompanyId", companyId);
            return client;
        }

        public async Task<HttpClient> AdminClientAsync(string companyId = null)
        {
            var name = $"admin{System.Guid.NewGuid():N}@example.com";
            await AddUserAsync(name, new Claim("SystemAdmin", "true"));
            return await SignedInClientAsync(name, companyId);
        }

        public static async Task<JsonNode> PostAsync(HttpClient client, string query, object variables = null)
        {
            var response = await client.PostAsJsonAsync("/graphql", new { query, variables });
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(body.StartsWith("{"), body);
            return JsonNode.Parse(body);
        }

        public static string Errors(JsonNode result) =>
            string.Join(" | ", (result["errors"] as JsonArray ?? new JsonArray()).Select(e => e["message"] + " " + e["extensions"]?.ToJsonString()));
    }
}
