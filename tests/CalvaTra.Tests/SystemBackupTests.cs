/*
 * Exercises the system-wide backup service against the PostgreSQL database of the shared CoreApp
 * fixture, resolving each service from a fresh DI scope. One test takes a backup, adds a company
 * row, restores and expects the row gone. Another checks that system and company uploads both
 * overwrite an existing file of the same name. A third overrides configuration so that a restore
 * fails, and reads what the service logged through a recording logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Backups;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Npgsql;
using Xunit;

namespace CalvaTra.Tests
{
    public class SystemBackupTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public SystemBackupTests(CoreApp app) => this.app = app;

        /// <summary>
        /// Opens its own connection on each call, so the count reflects the database as it is now
        /// rather than an EF context's tracked state. PostgreSQL's count(*) is bigint, hence the
        /// cast to long.
        /// </summary>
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
                // Single() requires exactly one backup file at this point; any other file the
                // service lists would make it throw.
                backupName = (await backups.FindBackupFilesAsync()).Single().Name;
            }
            Assert.StartsWith("solmeren_server_core_", backupName);

            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // The row is added after the backup was taken, so a successful restore must remove
                // it.
                db.Companies.Add(new Company { Id = "after-backup", Name = "After", Number = 9, ConnectionString = CoreApp.ConnectionStringFor("x"), Added = DateTime.Now });
                await db.SaveChangesAsync();
            }
            // A count of 1 here means the table was empty when the backup was made, so the
            // restored count is expected to be 0.
            Assert.Equal(1, await CompanyCountAsync());

            using (var scope = app.Services.CreateScope())
            {
                await scope.ServiceProvider.GetRequiredService<SystemBackupsService>().RestoreBackupAsync(backupName);
            }
            // Drops pooled connections opened before the restore, so the following count opens a
            // new physical connection instead of reusing one.
            NpgsqlConnection.ClearAllPools();

            Assert.Equal(0, await CompanyCountAsync());
        }

        [Fact]
        public async Task UploadedBackupReplacesALongerFileOfTheSameName()
        {
            using var scope = app.Services.CreateScope();
            var companyFolder = Path.Combine(app.BackupsPath, "Upload Company");
            Directory.CreateDirectory(companyFolder);
            // Both existing files are longer than the nine-character upload. If the upload
            // overwrote without truncating, the tail of the old text would remain and the
            // full-equality asserts below would fail.
            await File.WriteAllTextAsync(Path.Combine(app.BackupsPath, "upload.pgsql"), "SELECT 'an older and longer backup';");
            await File.WriteAllTextAsync(Path.Combine(companyFolder, "upload.pgsql"), "SELECT 'an older and longer backup';");

            await scope.ServiceProvider.GetRequiredService<SystemBackupsService>().CreateBackupFromStreamAsync(new MemoryStream(Encoding.UTF8.GetBytes("SELECT 1;")), "upload.pgsql");
            await scope.ServiceProvider.GetRequiredService<CompanyBackupsService>().CreateBackupFromStreamAsync(new MemoryStream(Encoding.UTF8.GetBytes("SELECT 1;")), "upload.pgsql", null, "Upload Company");

            Assert.Equal("SELECT 1;", await File.ReadAllTextAsync(Path.Combine(app.BackupsPath, "upload.pgsql")));
            Assert.Equal("SELECT 1;", await File.ReadAllTextAsync(Path.Combine(companyFolder, "upload.pgsql")));
            // Removes the system-level upload from the backups folder that the other tests in this
            // class also use.
            File.Delete(Path.Combine(app.BackupsPath, "upload.pgsql"));
        }

        /// <summary>
        /// Captures each formatted message. IsEnabled returns true, so every level is recorded, and
        /// scopes are ignored.
        /// </summary>
        private class RecordingLogger : ILogger<BaseBackupsService>
        {
            public List<string> Messages { get; } = new List<string>();
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
                => Messages.Add(formatter(state, exception));
        }

        [Fact]
        public async Task SystemRestoreStopsAtAFailedStepAndReportsItFailed()
        {
            Directory.CreateDirectory(app.BackupsPath);
            await File.WriteAllTextAsync(Path.Combine(app.BackupsPath, "failing.pgsql"), "SELECT 1;");
            // The maintenance database the first steps connect to does not exist, so the first step fails.
            using var scope = app.Services.CreateScope();
            // The in-memory source is added after the app's configuration, so its
            // Backups:MaintenanceDatabase value overrides the existing one.
            var config = new ConfigurationBuilder().AddConfiguration(scope.ServiceProvider.GetRequiredService<IConfiguration>())
                .AddInMemoryCollection(new Dictionary<string, string> { ["Backups:MaintenanceDatabase"] = app.DatabaseName + "_missing" }).Build();
            var logger = new RecordingLogger();
            // ActivatorUtilities passes the given config and logger to constructor parameters of
            // matching types and resolves the remaining parameters from the scope.
            var backups = ActivatorUtilities.CreateInstance<SystemBackupsService>(scope.ServiceProvider, config, logger);

            await backups.RestoreBackupAsync("failing.pgsql");
            // Removes the test file so it does not stay in the shared folder.
            await backups.DeleteBackupAsync("failing.pgsql");

            // The status is looked for as JSON text inside the logged messages.
            Assert.Contains(logger.Messages, m => m.Contains("\"Status\":\"failed\""));
            Assert.DoesNotContain(logger.Messages, m => m.Contains("\"Status\":\"restored\""));
            // The restore step, which would have printed the query's column, did not run.
            Assert.DoesNotContain(logger.Messages, m => m.Contains("?column?"));
        }
    }
}
