/*
 * Exposes company fields on the root GraphQL query type: the companies visible to the caller,
 * companies with no matching legacy server, single-company lookups, the next company number for a
 * legacy server, seed data, import options, and backup listings and backup names. Most lookups
 * open a fresh ApplicationDbContext from the factory and return a query or a single row from it.
 * The backup fields first ask MayReadBackupsAsync, which checks for a system administrator or a
 * company administrator depending on whether a company id is given, and only then call
 * CompanyBackupsService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using CalvaTra.Server.Core.Controllers;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.GraphQL.Queries.Companies.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Backups.Models;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.Services;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;

namespace CalvaTra.Server.Core.GraphQL.Queries.Companies
{
    /// <summary>
    /// The fields below are added to the existing Queries root type rather than forming a type of
    /// their own.
    /// </summary>
    [ExtendObjectType(typeof(Queries))]
    public class CompaniesQueries
    {
        /// <summary>
        /// HotChocolate applies projection, filtering and sorting to the returned IQueryable, so
        /// they become part of the database query instead of running in memory.
        /// </summary>
        [UseProjection, UseFiltering, UseSorting]
        public async Task<IQueryable<Company>> CompaniesAsync([Service] CompaniesService service, [Service] IHttpContextAccessor contextAccessor, [Service] UserManager<Data.Models.Users.User> userManager)
        {
            // The user entity is loaded through UserManager from the request principal, and its id
            // is passed to the service together with that same principal's claims.
            var user = await userManager.GetUserAsync(contextAccessor.GetUser());
            return service.GetCompaniesIsAssociateOf(user.Id, contextAccessor.GetUser().Claims);
        }

        [UseFiltering, UseSorting]
        [Authorize(Policy = "SystemAdmin")]
        public IQueryable<Company> CompaniesNotLinked([Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            ApplicationDbContext context = factory.CreateDbContext();
            // This stays an unexecuted query, so Entity Framework Core folds it into the outer
            // query as a subquery, and all companies whose LegacyServerNumber matches no legacy
            // server's Number come back in one round trip.
            IQueryable<int> legacyServerNumbers = context.LegacyServers.Select(l => l.Number);
            return context.Companies.Where(c => legacyServerNumbers.Contains(c.LegacyServerNumber) == false);
        }

        public async Task<List<CompanyBackup>> CompanyBackups([Service] CompanyBackupsService backupsService, [Service] IHttpContextAccessor accessor, [Service] IAuthorizationService authorizationService, string companyId = null)
        {
            // A null or empty id selects the system-wide backups, but only for callers who pass
            // the SystemAdmin check, and the service is called with true in this case.
            if (string.IsNullOrEmpty(companyId) && await MayReadBackupsAsync(accessor, authorizationService, companyId))
            {
                List<CompanyBackup> systemBackups = await backupsService.FindBackupFilesAsync(companyId, true);
                return systemBackups;
            }

            // An empty string is not null, so a caller who failed the check above is checked again
            // here, and a non-administrator who sends an empty id ends up with the empty list
            // below.
            if (companyId != null && await MayReadBackupsAsync(accessor, authorizationService, companyId))
            {
                List<CompanyBackup> backups = await backupsService.FindBackupFilesAsync(companyId, false);
                return backups;
            }

            return new List<CompanyBackup>();
        }

        /// <summary>
        /// Without a company id only a system administrator reads the system backups; a company's backups are read by
        /// its company administrators and by system administrators.
        /// </summary>
        private static async Task<bool> MayReadBackupsAsync(IHttpContextAccessor accessor, IAuthorizationService authorizationService, string companyId)
        {
            // The CompanyAdmin claim for this exact id is tested first, and because ||
            // short-circuits, the policies are evaluated only when that claim is missing.
            return string.IsNullOrEmpty(companyId)
                ? (await authorizationService.AuthorizeAsync(accessor.GetUser(), typeof(Queries), "SystemAdmin")).Succeeded
                : accessor.GetUser().HasClaim("CompanyAdmin", companyId) || (await authorizationService.AuthorizeAsync(accessor.GetUser(), new AuthorizedCompanyContext { CompanyId = companyId }, "CompanyAdmin")).Succeeded || (await authorizationService.AuthorizeAsync(accessor.GetUser(), typeof(Queries), "SystemAdmin")).Succeeded;
        }

        [Authorize(Policy = "SystemAdmin")]
        public Task<Company> Company([Service] IDbContextFactory<ApplicationDbContext> factory, string id)
        {
            return factory.CreateDbContext().Companies.Where(c => c.Id == id).FirstOrDefaultAsync();
        }

        [Authorize(Policy = "SystemAdmin")]
        public Task<Company> CompanyByName([Service] IDbContextFactory<ApplicationDbContext> factory, string name)
        {
            // Both sides are lowered, so "north" finds "NORTH", and if several names differ only
            // in case the first match is returned.
            return factory.CreateDbContext().Companies.Where(c => c.Name.ToLower() == name.ToLower()).FirstOrDefaultAsync();
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<CompanyNextNumber> CompanyNextNumber(string legacyServerId, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            ApplicationDbContext context = factory.CreateDbContext();
            // An unknown legacyServerId gives null here, and the query below then looks at
            // companies whose LegacyServerNumber is 0.
            LegacyServer legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);
            // Takes the highest Number among that server's companies and adds one, so a top of 41
            // gives 42, and with no companies the null from FirstOrDefaultAsync passes through ?.
            // and + 1, so ?? supplies 1.
            return new CompanyNextNumber { Number = (await context.Companies.Where(c => c.LegacyServerNumber == (legacyServer == null ? 0 : legacyServer.Number)).OrderByDescending(c => c.Number).FirstOrDefaultAsync())?.Number + 1 ?? 1 };
        }

        [Authorize(Policy = "SystemAdmin")]
        public List<SeedDataOption> GetCompanySeedData([Service] SeedDataService seedDataService)
        {
            return seedDataService.GetCompanySeedData();
        }

        public async Task<string> CompanyBackupNameAsync([Service] CompanyBackupsService backupsService, [Service] IHttpContextAccessor accessor, [Service] IAuthorizationService authorizationService, string backupName, string companyId = null)
        {
            // Permission is checked before any path is built, so a caller without backup rights
            // gets null without touching the file system.
            if (!await MayReadBackupsAsync(accessor, authorizationService, companyId))
            {
                return null;
            }
            string backupsPath = await backupsService.GetBackupsPathAsync(companyId);
            // An empty backups path falls back to the current directory, and GetFullPath
            // normalizes both paths so that .. segments in backupName are resolved before the
            // comparison.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(backupsPath) ? "." : backupsPath);
            string backupPath = Path.GetFullPath(Path.Combine(basePath, backupName));
            // The trailing separator keeps out sibling folders that share the prefix, e.g. base
            // /data/b rejects /data/b2/x.sql because /data/b2/x.sql does not start with /data/b/,
            // and a backupName that resolves to the base itself is rejected too.
            string basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            if (!backupPath.StartsWith(basePrefix, StringComparison.Ordinal))
            {
                return null;
            }

            // File.ReadLines reads lazily, so only the first four lines are read from disk.
            List<string> metadataLines = File.ReadLines(backupPath).Take(4).ToList();
            if (metadataLines.First().Contains("<SOLMEREN_METADATA>"))
            {
                // The third line holds JSON behind a "-- " prefix, and after every "-- " is
                // removed its CompanyName is returned, or null when the JSON deserializes to null.
                return JsonConvert.DeserializeObject<CompanyBackupMetadata>(metadataLines[2].Replace("-- ", ""))?.CompanyName;
            }

            // A file without the marker on its first line has no metadata to read, so no name is
            // returned.
            return null;
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<List<CompanyImportStatus>> CompanyImportOptionsAsync([Service] CompaniesService companiesService)
        {
            List<CompanyImportStatus> importStatuses = await companiesService.BulkImportOptionsAsync();
            return importStatuses;
        }
    }
}
