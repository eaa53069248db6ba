/*
 * Checks the company migration chain against a real server. One test applies every migration to an
 * empty database, then reads from each keyed, non-owned entity type. The other test rolls the
 * migrations back one by one down to a fixed migration and applies them again. xUnit builds a new
 * class instance per test, so each test gets its own CompanyDatabase, created before the test and
 * dropped after it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace CalvaTra.Data.Tests
{
    public class MigrationChainTests : IAsyncLifetime
    {
        private readonly CompanyDatabase database = new();

        public Task InitializeAsync() => database.InitializeAsync();
        public Task DisposeAsync() => database.DisposeAsync();

        [Fact]
        public async Task ChainAppliesToAnEmptyDatabaseAndEveryEntityReads()
        {
            using (var context = database.CreateContext())
            {
                var pending = (await context.Database.GetPendingMigrationsAsync()).ToList();
                // On a database with nothing applied, the chain must start at this migration.
                Assert.Equal("20200201201736_Initialize_Version_15.18_Database", pending.OrderBy(m => m).First());
            }

            await database.MigrateAsync();

            using var db = database.CreateContext();
            Assert.Empty(await db.Database.GetPendingMigrationsAsync());

            var failures = new List<string>();
            // Set<T> needs a compile-time type, so the generic reader is closed over each entity's
            // CLR type through reflection.
            var read = typeof(MigrationChainTests).GetMethod(nameof(ReadFirst), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var entityType in db.Model.GetEntityTypes().Where(e => e.FindPrimaryKey() != null && !e.IsOwned()))
            {
                try
                {
                    await (Task)read.MakeGenericMethod(entityType.ClrType).Invoke(null, new object[] { db });
                }
                catch (System.Exception ex)
                {
                    // Failures are collected instead of thrown, so one run lists every entity type
                    // whose table or columns do not match. The inner message is used when the
                    // invoked call wraps the cause.
                    failures.Add(entityType.ClrType.Name + ": " + (ex.InnerException ?? ex).Message);
                }
            }
            Assert.Empty(failures);
        }

        [Fact]
        public async Task EachMigrationStepsDownAndTheChainGoesUpAgain()
        {
            await database.MigrateAsync();

            using var db = database.CreateContext();
            var all = db.Database.GetMigrations().OrderBy(m => m).ToList();
            var migrator = db.Database.GetService<IMigrator>();

            // MigrationsService steps one migration at a time towards a target id. The walk stops at
            // Add_Report_Authorization: its Down leaves the categories it seeds, so its Up cannot run twice.
            var lowest = all.IndexOf("20210322201310_Add_Report_Authorization");
            // Migrating to all[i] rolls back everything after it, so starting at the
            // second-to-last undoes one migration per step. With 10 migrations, the first step
            // targets index 8 and undoes index 9.
            for (int i = all.Count - 2; i >= lowest; i--)
            {
                await migrator.MigrateAsync(all[i]);
                Assert.Equal(all[i], (await db.Database.GetAppliedMigrationsAsync()).OrderBy(m => m).Last());
            }

            // One call re-applies every migration that was stepped down.
            await migrator.MigrateAsync(all[^1]);
            Assert.Empty(await db.Database.GetPendingMigrationsAsync());
            await db.Rentals.AsNoTracking().ToListAsync();
        }

        private static async Task ReadFirst<T>(CompanyDbContext db) where T : class
        {
            await db.Set<T>().AsNoTracking().Take(1).ToListAsync();
        }
    }
}
