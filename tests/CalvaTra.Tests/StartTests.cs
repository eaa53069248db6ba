/*
 * Checks that the first request to a host with no application database creates it and applies the
 * migrations, by querying PostgreSQL directly with Npgsql.
 */
using System.Threading.Tasks;
using Npgsql;
using Xunit;

namespace CalvaTra.Tests
{
    public class StartTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public StartTests(CoreApp app) => this.app = app;

        [Fact]
        public async Task StartMigratesAnEmptyApplicationDatabase()
        {
            // The assertion requires that nothing in this fixture has touched the database before
            // this test.
            Assert.False(await CoreApp.DatabaseExistsAsync(app.DatabaseName));

            var response = await app.CreateClient().GetAsync("/");
            response.EnsureSuccessStatusCode();

            await using var connection = new NpgsqlConnection(app.ConnectionString);
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand("SELECT \"MigrationId\" FROM \"__EFMigrationsHistory\"", connection);
            // ExecuteScalar returns the first column of the first row, so the history must start
            // with the initial migration.
            Assert.Equal("20200201021214_Initialize_Database", (string)await command.ExecuteScalarAsync());
            // count(*) comes back as a 64-bit value, hence 4L for the four named tables.
            await using var tables = new NpgsqlCommand("SELECT count(*) FROM information_schema.tables WHERE table_name IN ('AspNetUsers', 'Companies', 'LegacyServers', 'ShortLinks')", connection);
            Assert.Equal(4L, (long)await tables.ExecuteScalarAsync());
        }
    }
}
