/*
 * Gives each test its own empty PostgreSQL database. InitializeAsync creates it on the server
 * named by the environment, or on a local default. CreateContext opens EF Core contexts on it, and
 * MigrateAsync brings it up one migration at a time. DisposeAsync drops it. InitializeAsync must
 * run before any context is used, and the database name stays fixed for the life of the instance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql;
using Xunit;

namespace CalvaTra.Data.Tests
{
    /// <summary>A fresh company database on the test server, migrated the way CompaniesService.Add does it.</summary>
    public sealed class CompanyDatabase : IAsyncLifetime
    {
        /// <summary>
        /// The string holds no Database key; each use appends one, either the test database for
        /// contexts or postgres for creating and dropping.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("CALVATRA_TEST_POSTGRES")
            ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";

        /// <summary>
        /// A GUID in N format is 32 hex digits with no hyphens, so every instance gets a distinct
        /// database name that fits inside the double quotes used below.
        /// </summary>
        public string Name { get; } = "calvatra_test_" + Guid.NewGuid().ToString("N");

        static CompanyDatabase()
        {
            // Set in the static constructor so the switch is already in place before any Npgsql
            // connection in this process is opened.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public CompanyDbContext CreateContext()
        {
            var options = new DbContextOptionsBuilder<CompanyDbContext>()
                .UseNpgsql(Server + ";Database=" + Name, x => x.UseNetTopologySuite())
                .UseSnakeCaseNamingConvention()
                .Options;
            return new CompanyDbContext(options, true);
        }

        /// <summary>Applies the pending migrations one at a time (as CompaniesService.Add does).</summary>
        public async Task MigrateAsync()
        {
            using var context = CreateContext();
            // Migration ids begin with a timestamp, so sorting them as strings gives the order in
            // which they must be applied.
            var pending = (await context.Database.GetPendingMigrationsAsync()).OrderBy(m => m).ToList();
            var migrator = context.Database.GetService<IMigrator>();
            foreach (var migration in pending)
            {
                try
                {
                    // Earlier migrations are already applied, so migrating to this target applies
                    // just this one migration.
                    await migrator.MigrateAsync(migration);
                }
                catch (Exception ex)
                {
                    // Prefixes the failing migration's id so the test output shows where the chain
                    // broke; the original exception is kept as the inner one.
                    throw new InvalidOperationException($"{migration}: {ex.Message}", ex);
                }
            }
        }

        public async Task InitializeAsync()
        {
            await using var connection = new NpgsqlConnection(Server + ";Database=postgres");
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand($"CREATE DATABASE \"{Name}\"", connection);
            await command.ExecuteNonQueryAsync();
        }

        public async Task DisposeAsync()
        {
            // Pooled connections would keep the database open; clearing them, plus FORCE for any
            // other session, lets the drop go through.
            NpgsqlConnection.ClearAllPools();
            await using var connection = new NpgsqlConnection(Server + ";Database=postgres");
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{Name}\" WITH (FORCE)", connection);
            await command.ExecuteNonQueryAsync();
        }
    }
}
