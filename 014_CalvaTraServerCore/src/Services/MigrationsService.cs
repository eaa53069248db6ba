/*
 * Moves a company database toward a target EF Core migration, one migration per background run.
 * ScheduleMigrationAsync starts ExecuteMigrationStepsAsync on a long-running task. That run opens
 * a context for the company, compares the newest applied migration with the target, logs status
 * events for the remaining steps and applies the next adjacent migration. It then schedules
 * another run until the target is reached. Progress is reported only through logged
 * company_migrate_status events that carry CompanyMigrationStatus as JSON.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Events;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Mutations;
using CalvaTra.Server.Core.Hubs;
using CalvaTra.Server.Core.Services.CompanyDb.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace CalvaTra.Server.Core.Services
{
    public class MigrationsService
    {
        private readonly CompanyDbFactory factory;
        private readonly ILogger<Mutations> logger;
        private readonly IHost host;

        public MigrationsService(CompanyDbFactory factory, ILogger<Mutations> logger, IHost host)
        {
            this.factory = factory;
            this.logger = logger;
            this.host = host;
        }

        /// <summary>
        /// Returns at once. Unwrap makes the continuation watch the async method's own task, so a
        /// fault it throws, such as the mismatch exception, is logged with the company id.
        /// </summary>
        public void ScheduleMigrationAsync(string companyId, string migration)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => ExecuteMigrationStepsAsync(companyId, migration), 
                TaskCreationOptions.LongRunning).Unwrap().ContinueWith(t => logger.LogError(t.Exception, "Error migrating company " + companyId + "."), TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task ExecuteMigrationStepsAsync(string companyId, string destMigration)
        {
            // Each call serializes the company id, status, migration id and optional text into the
            // Data property of one company_migrate_status event.
            void Log(string status, string migrationToApply, MigrationStatus status_alt, string log = null)
            {
                logger.Log(LogLevel.Information, default(EventId), new ServerCoreEvent("company_migrate_status")
                        .WithProperty("Data", JsonConvert.SerializeObject(new CompanyMigrationStatus {CompanyId = companyId, Status = status_alt, MigrationId = migrationToApply, Log = log})),
                    null, ServerCoreEvent.Formatter);
            }
            var scope = host.Services.CreateScope();
            var notificationsHub = scope.ServiceProvider.GetRequiredService<NotificationsHub>();
            // Looks the connection up by company id, which needs no HttpContext on this background
            // task.
            using (var dbContext = factory.CreateDbContextFromCompanyId(companyId))
            {
                // Ids are sorted so that list indexes give order; with EF's timestamp-prefixed ids
                // this is creation order. If nothing is applied, currentMigration is null and its
                // index is -1.
                var allMigrations = dbContext.Database.GetMigrations().OrderBy(m => m).ToList();
                var currentMigration = (await dbContext.Database.GetAppliedMigrationsAsync()).OrderByDescending(m => m).FirstOrDefault();
                var currentMigrationIndex = allMigrations.IndexOf(currentMigration);
                var latestMigrationIndex = allMigrations.IndexOf(destMigration);
                // Example: with migrations A to E, current B (index 1) and target E (index 4),
                // diff is 3 and adder is +1. D and E are logged as Scheduled, and C is applied in
                // this run.
                var diff = System.Math.Abs(currentMigrationIndex - latestMigrationIndex);
                int adder = currentMigrationIndex < latestMigrationIndex ? 1 : -1;
                if (currentMigrationIndex < 0 || latestMigrationIndex < 0)
                {
                    Log("company_migrate_status", destMigration, MigrationStatus.Failed, "The migrations in the database and the migrations in the dbContext do not match. No migrations are possible in this state.");
                    throw new System.InvalidOperationException("The migrations in the database and the migrations in the dbContext do not match. No migrations are possible in this state.");
                }
                if (diff == 0)
                {
                    Log("company_migrate_status", destMigration, MigrationStatus.Completed);
                    return;
                }
                
                // When going down, the current migration is the one being reverted, so it is
                // logged as Pending. MigrateAsync with the next lower id reverts everything above
                // that id.
                if (adder < 0)
                {
                    Log("company_migrate_status",
                        allMigrations[currentMigrationIndex], MigrationStatus.Pending);
                }
                for (int i = 2; i <= diff; i++)
                {
                    Log("company_migrate_status",
                        allMigrations[currentMigrationIndex + i * adder], MigrationStatus.Scheduled);
                }

                string migrationToApply = allMigrations[currentMigrationIndex + adder];
                try
                {
                    // The display text drops the first 14 characters, the id's timestamp, and
                    // turns underscores into spaces. The underscore after the timestamp therefore
                    // becomes a leading space.
                    Log("company_migrate_status",
                        migrationToApply, MigrationStatus.Applying, "Applying " + migrationToApply.Substring(14, migrationToApply.Length-14).Replace("_", " ")+"...");
                    if (diff <= 3)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    var migrator = dbContext.Database.GetService<Microsoft.EntityFrameworkCore.Migrations.IMigrator>();
                    await migrator.MigrateAsync(migrationToApply);
                    // Intermediate downward steps report Cascading. Upward steps and the final
                    // step report Completed.
                    Log("company_migrate_status",migrationToApply, (adder >= 0 || migrationToApply == destMigration) ? MigrationStatus.Completed : MigrationStatus.Cascading);
                    if (migrationToApply != destMigration)
                    {
                        // Each further step is a new run with a new context, so it rereads the
                        // applied migrations instead of reusing this run's indexes.
                        ScheduleMigrationAsync(companyId, destMigration);
                    }
                }
                catch (System.Exception e)
                {
                    // Errors from applying are logged and reported as Failed without being
                    // rethrown. The chain stops here, and the faulted-task continuation is not
                    // reached.
                    logger.LogError(e, "Error applying migration " + migrationToApply + ".");
                    Log("company_migrate_status", migrationToApply, MigrationStatus.Failed);
                }
            }
            
        }
    }
}
