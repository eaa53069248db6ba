/*
 * GraphQL mutations that let system administrators restore, run, delete and upload system backups
 * through SystemBackupsService. Restore and run start the work on a background task and return at
 * once. Delete and upload wait for the service to finish before they return.
 */
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Backups.Models;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Systems
{
    [ExtendObjectType(typeof(Mutations))]
    public class SystemBackupsMutations
    {
        [Authorize(Policy = "SystemAdmin")]
        public Result SystemBackupRestore(string backupName, [Service] IHost host)
        {
            // The task is discarded, so Result.Ok only means the restore was started, and its
            // outcome and any exception never reach the caller.
            _ = Task.Factory.StartNew(async () =>
            {
                // The scope is created inside the task from the host's services, so the resolved
                // service does not depend on the request's scope, which can end before the work
                // does.
                using var scope = host.Services.CreateScope();
                var backupsService = scope.ServiceProvider.GetRequiredService<SystemBackupsService>();

                await backupsService.RestoreBackupAsync(backupName);
            },
            TaskCreationOptions.LongRunning);

            return Result.Ok();
        }

        [Authorize(Policy = "SystemAdmin")]
        public Result SystemBackupRun([Service] IHost host)
        {
            // This uses the same fire-and-forget pattern as SystemBackupRestore, so Result.Ok does
            // not mean the backup has finished.
            _ = Task.Factory.StartNew(async () =>
            {
                using var scope = host.Services.CreateScope();
                var backupsService = scope.ServiceProvider.GetRequiredService<SystemBackupsService>();

                await backupsService.RunBackupNowAsync();
            },
            TaskCreationOptions.LongRunning);

            return Result.Ok();
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<Result> SystemBackupDelete(string backupName, [Service] SystemBackupsService backupsService)
        {
            await backupsService.DeleteBackupAsync(backupName);
            return Result.Ok();
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<SystemBackup> SystemBackupUpload([Service] IHost host, [GraphQLType(typeof(NonNullType<UploadType>))] IFile file)
        {
            using var scope = host.Services.CreateScope();
            var backupsService = scope.ServiceProvider.GetRequiredService<SystemBackupsService>();
             
            // The uploaded stream and its file name go to the service, and the SystemBackup it
            // returns becomes the mutation's result.
            var result = await backupsService.CreateBackupFromStreamAsync(file.OpenReadStream(), file.Name);
            return result;
        }
    }
}
