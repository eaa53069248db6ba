/*
 * Lets a system administrator overwrite the NLog.local.config file in the application base
 * directory and apply logging changes without a restart.
 */
using System;
using System.IO;
using Path = System.IO.Path;
using System.Threading.Tasks;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;
using NLog;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Systems
{
    [ExtendObjectType(typeof(Mutations))]
    public class NLogMutations
    {
        [Authorize(Policy = "SystemAdmin")]
        public async Task<Result> UpdateNLogConfig(string config)
        {
            await File.WriteAllTextAsync(Path.Combine(AppContext.BaseDirectory, "NLog.local.config"), config);
            // The file is written before the reload, and ReconfigExistingLoggers then applies the
            // reloaded configuration to loggers that were already created.
            LogManager.Configuration = LogManager.Configuration.Reload();
            LogManager.ReconfigExistingLoggers();

            return Result.Ok();
        }
    }
}
