using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace CalvaTra.Tests
{
    public class StartTests : IClassFixture<WebApplicationFactory<CalvaTra.Server.Core.Program>>
    {
        private readonly WebApplicationFactory<CalvaTra.Server.Core.Program> factory;

        public StartTests(WebApplicationFactory<CalvaTra.Server.Core.Program> factory) => this.factory = factory;

        [Fact]
        public async Task ProgramStartsAndAnswers()
        {
            var client = factory.CreateClient();
            var response = await client.GetAsync("/health");
            response.EnsureSuccessStatusCode();
        }
    }
}
