using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

namespace CalvaTra.Tests
{
    public class SystemBackupTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public SystemBackupTests(CoreApp app) => this.app = app;

        private async Task<long> CompanyCountAsync()
        {
            await using var connection = new NpgsqlConnection(app.ConnectionString);
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand("SELECT count(*) FROM \"Companies\"", connection);
            return (long)await command.ExecuteScalarAsync();
        }

        [Fact]
        public async Task SystemBackupRunsAndRestores()
        {
            string backupName;
            using (var scope = app.Services.CreateScope())
            {
                var backups = scope.ServiceProvider.GetRequiredService<SystemBackupsService>();
                await backups.RunBackupNowAsync();
                // Single requires exactly one backup file, so any other backup taken by this
                // fixture would fail here.
                backupName = (await backups.FindBackupFilesAsync()).Single().Name;
            }
            Assert.StartsWith("solmeren_server_core_", backupName);

            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // This company exists only after the backup, so the restore must remove it.
                db.Companies.Add(new Company { Id = "after-backup", Name = "After", Number = 9, ConnectionString = CoreApp.ConnectionStringFor("x"), Added = DateTime.Now });
                await db.SaveChangesAsync();
            }
            Assert.Equal(1, await CompanyCountAsync());

            using (var scope = app.Services.CreateScope())
            {
                await scope.ServiceProvider.GetRequiredService<SystemBackupsService>().RestoreBackupAsync(backupName);
            }
            // Drops pooled connections opened before the restore, so the count below uses a fresh
            // connection.
            NpgsqlConnection.ClearAllPools();

            // The backup was taken before any company existed in this fixture, so the restore
            // leaves none.
            Assert.Equal(0, await CompanyCountAsync());
        }
    }
}
