using System.Threading.Tasks;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    public class SchemaTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public SchemaTests(GraphQLApp app) => this.app = app;

        [Fact]
        public async Task SchemaIsServed()
        {
            var result = await GraphQLApp.PostAsync(app.CreateClient(), "{ __schema { queryType { name } mutationType { name } subscriptionType { name } } }");
            Assert.True(result["errors"] == null, GraphQLApp.Errors(result));
            Assert.Equal("Queries", (string)result["data"]["__schema"]["queryType"]["name"]);
        }
    }
}
