/*
 * Exposes company administration as GraphQL mutations: editing company records, checking and
 * storing PostgreSQL connection details, scheduling migrations, starting company creation,
 * duplication or restore from backup, deleting companies, and uploading logo and icon images.
 * Every mutation except the two uploads requires the SystemAdmin policy through an attribute. The
 * uploads instead call IsAuthorized, which checks CompanyAdmin rights for the company id passed
 * in. Record changes go through the application database or CompaniesService. Image bytes are
 * written into the company's own database, located through CompanyDbFactory.
 */
using CalvaTra.Server.Core.Controllers;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Models;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Companies.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Backups.Models;
using CalvaTra.Server.Data;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using HotChocolate;
using HotChocolate.AspNetCore;
using HotChocolate.Authorization;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies
{
    /// <summary>
    /// ExtendObjectType merges these resolvers into the root Mutations type, so each public method
    /// becomes a field on the schema's mutation type.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class CompanyMutations
    {
        /// <summary>
        /// Runs the CompanyAdmin policy with the requested company id as the resource, so the
        /// result depends on both the user and the company; this cannot be written as an attribute
        /// because the id arrives as an argument.
        /// </summary>
        private static async Task<bool> IsAuthorized(string companyId, IHttpContextAccessor accessor, Microsoft.AspNetCore.Authorization.IAuthorizationService authorizationService)
        {
            var authorized = await authorizationService
                .AuthorizeAsync(accessor.GetUser(), new AuthorizedCompanyContext { CompanyId = companyId }, "CompanyAdmin");

            return authorized.Succeeded;
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<Company> CompanyUpdate( string id, string name, string shortName, string initials, int legacyServerNumber, int number, [Service] CompaniesService companies)
        {
            // The company is loaded first so the returned entity keeps every field that is not
            // overwritten below.
            Company company = await companies.GetByIdAsync(id, true);

            company.Name = name;
            company.LegacyServerNumber = legacyServerNumber;
            company.Number = number;

            // The short name and initials are not set on the entity here but passed to
            // UpdateAsync, and the service's result is what the client receives.
            var updatedCompany = await companies.UpdateAsync(company, shortName, initials);
            return updatedCompany;
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<CompanyConnectionStringVerificationResult> CompanyConnectionStringVerify(string server, string database, int port, string userId, string password)
        {
            // Any failure, from building the connection string to opening the connection, is
            // turned into a result carrying the exception message instead of a GraphQL error.
            try
            {
                var connInfo = new PostgresConnectionInfo
                {
                    Database = database,
                    Password = password,
                    Port = port,
                    Server = server,
                    UserId = userId
                };

                string connectionString = connInfo.ToString();

                // The connection is only opened and then disposed, so Success means the server
                // accepted the host, port, credentials and database name.
                var conn = new NpgsqlConnection(connectionString);
                await using (conn)
                {
                    await conn.OpenAsync();
                }
            }
            catch (Exception ex)
            {
                return new CompanyConnectionStringVerificationResult { Message = ex.Message, Success = false };
            }

            return new CompanyConnectionStringVerificationResult { Success = true };
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<Company> CompanyConnectionUpdate(string companyId, string server, string database, int port, string userId, string password, 
            [Service] IDbContextFactory<ApplicationDbContext> factory,
            [Service] Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            var context = factory.CreateDbContext();

            var connInfo = new PostgresConnectionInfo
            {
                Database = database,
                Password = password,
                Port = port,
                Server = server,
                UserId = userId
            };

            // The stored value uses the same PostgresConnectionInfo formatting as
            // CompanyConnectionStringVerify, so values that passed verification are stored in the
            // form that was tested.
            string connectionString = connInfo.ToString();

            Company company = await context.Companies.FirstOrDefaultAsync(c => c.Id == companyId);
            company.ConnectionString = connectionString;
            await context.SaveChangesAsync();

            // Reload runs after SaveChangesAsync, so any configuration provider that reads stored
            // data sees the new value; the cast throws InvalidCastException if the injected
            // IConfiguration is not an IConfigurationRoot.
            var configRoot = (Microsoft.Extensions.Configuration.IConfigurationRoot)configuration;
            configRoot.Reload();

            return company;
        }

        [Authorize(Policy = "SystemAdmin")]
        public Migration CompanyMigrationApply(string companyId, string migration, [Service] MigrationsService migrationsService)
        {
            // The mutation returns as soon as the migration is scheduled and reports Applying, not
            // the final outcome.
            migrationsService.ScheduleMigrationAsync(companyId, migration);

            var migrationResult = new Migration(migration, MigrationStatus.Applying)
            {
                CompanyId = companyId,
            };
            return migrationResult;
        }

        [Authorize(Policy = "SystemAdmin")]
        public CompanyDuplicateStatus CompanyDuplicate(string sourceCompanyId, int number, string legacyServerId, CompanyNames name, PostgresConnectionInfo connection,
            [Service] CompaniesService companiesService)
        {
            // Only the new company id comes back from the service, and the status merely announces
            // the start, with an event id that clients can match against later events.
            Guid companyId = companiesService.DuplicateCompany(sourceCompanyId, number, legacyServerId, name, connection);

            return new CompanyDuplicateStatus
            {
                CompanyId = companyId,
                Log = "Duplication started.",
                EventId = "company_duplication_started"
            };
        }

        [Authorize(Policy = "SystemAdmin")]
        public CompanyAddStatus CompanyAdd(CompanyNames names, List<SeedDataOption> seedData, PostgresConnectionInfo connection, string legacyServerId, int number,
            [Service] CompaniesService companiesService)
        {
            // As with duplication, the returned status marks the start of creation, not its
            // completion.
            string companyId = companiesService.Add(names, seedData, connection, legacyServerId, number);
            
            return new CompanyAddStatus
            {
                CompanyId = companyId,
                EventId = "company_add_started",
                Log = "Company creation started."
            };
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<CompanyRestoreStatus> CompanyAddWithBackupAsync(CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number,
            [Service] CompaniesService companiesService, [Service] CompanyBackupsService companyBackupsService, [Service] CompanyBackupsService backupsService,
            [GraphQLType(typeof(UploadType))] IFile file = null, string companyBackupId = null, string backupName = null)
        {
            //If no backup name is provided, then it's assumed the key is with the file.
            if (string.IsNullOrEmpty(backupName) && file != null)
            {
                // With no backup name but an uploaded file, the file is first stored as a backup
                // labelled with the company name, and that backup's name is used from here on; if
                // a backup name is given, any uploaded file is ignored.
                CompanyBackup backup = await backupsService.CreateBackupFromStreamAsync(file.OpenReadStream(), file.Name, null, names.Name);
                backupName = backup.Name;
            }

            // Reached with an empty name only when neither a file nor a backup name was supplied.
            if (string.IsNullOrEmpty(backupName))
            {
                throw new System.Exception("File or backup name must be specified.");
            }

            // The full path joins the backups folder, resolved from companyBackupId and the
            // company name, with the backup name; the service receives this path rather than the
            // file.
            string backupPath = Path.Combine(await companyBackupsService.GetBackupsPathAsync(companyBackupId, names.Name), backupName);

            string companyId = companiesService.AddWithBackup(names, connection, legacyServerId, number, backupPath);

            return new CompanyRestoreStatus
            {
                CompanyId = companyId,
                EventId = "company_restore_started",
                Log = "Company restore started."
            };
        }

        [Authorize(Policy = "SystemAdmin")]
        public async Task<CompanyDeleteStatus> CompanyDeleteAsync(string id, bool deleteDatabase,
            [Service] CompanyDbFactory dbFactory,
            [Service] Microsoft.Extensions.Logging.ILogger<Mutations> logger, 
            [Service] IDbContextFactory<ApplicationDbContext> factory,
            [Service] Microsoft.Extensions.Configuration.IConfiguration configuration){

            // The company row is removed and saved before the database is dropped, so a failed
            // drop leaves the record already deleted.
            var context = factory.CreateDbContext();
            Company company = await context.Companies.FirstOrDefaultAsync(c => c.Id == id);
            context.Remove(company);
            await context.SaveChangesAsync();

            if (deleteDatabase)
            {
                try
                {
                    // EnsureDeletedAsync drops the database this context points to, and returns
                    // false instead of failing if that database does not exist.
                    CompanyDbContext companyContext = dbFactory.CreateDbContextFromCompanyId(id);
                    await companyContext.Database.EnsureDeletedAsync();
                }
                catch(PostgresException e)
                {
                    // Adds the failing SQL statement text, which is empty when there is no batch
                    // command, to the message, keeps the PostgresException as the inner exception,
                    // then logs and rethrows.
                    var ex = new Exception(String.Format("Statement: {0} \nThrew error: {1}", e.BatchCommand?.CommandText, e.Message), e);

                    logger.LogError(ex, "An error occured while deleting the database.");
                    throw ex;
                }
            }

            // Reloads configuration after the deletion, in the same way as after a connection
            // update.
            var configRoot = (Microsoft.Extensions.Configuration.IConfigurationRoot)configuration;
            configRoot.Reload();

            return new CompanyDeleteStatus
            {
                CompanyId = id,
                Log = "Company has been deleted"
            };
        }

        public async Task<Company> UploadCompanyLogoAsync(
            string companyId,
            [GraphQLType(typeof(NonNullType<UploadType>))] IFile file,
            [Service] CompanyDbFactory dbfactory,
            [Service] IHttpContextAccessor accessor,
            [Service] Microsoft.AspNetCore.Authorization.IAuthorizationService authorizationService,
            [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Authorization is checked before the upload stream is read.
            bool authorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!authorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient priviledge to upload a logo to this company.");
            }

            await using (var ms = new MemoryStream())
            {
                // The whole upload is buffered in memory, and ToArray then copies the bytes into
                // the array that is stored.
                await file.OpenReadStream().CopyToAsync(ms);

                var context = dbfactory.CreateDbContextFromCompanyId(companyId);
                // The image goes onto the SystemSetup row whose Id is "#" in the company's own
                // database, not onto the application database record.
                var company = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
                company.Logo = ms.ToArray();
                await context.SaveChangesAsync();
            }

            // The returned Company is read from the application database, so it does not contain
            // the image bytes just written.
            var appDb = factory.CreateDbContext();
            var companyRecord = await appDb.Companies.FirstOrDefaultAsync(c => c.Id == companyId);

            return companyRecord;
        }

        public async Task<Company> UploadCompanyIconAsync(
            string companyId, 
            [GraphQLType(typeof(NonNullType<UploadType>))] IFile file,
            [Service] CompanyDbFactory dbfactory,
            [Service] IHttpContextAccessor accessor,
            [Service] Microsoft.AspNetCore.Authorization.IAuthorizationService authorizationService,
            [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Mirrors UploadCompanyLogoAsync step by step but writes the Icon column.
            bool authorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!authorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient priviledge to upload a icon to this company.");
            }

            await using (var ms = new MemoryStream())
            {
                // As with the logo, the full upload is buffered before the company database
                // context is opened.
                await file.OpenReadStream().CopyToAsync(ms);
                var context = dbfactory.CreateDbContextFromCompanyId(companyId);
                var company = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
                company.Icon = ms.ToArray();
                await context.SaveChangesAsync();
            }

            // The response again comes from the application database record, not the company
            // database that was written.
            var appDb = factory.CreateDbContext();
            var companyRecord = await appDb.Companies.FirstOrDefaultAsync(c => c.Id == companyId);
            
            return companyRecord;
        }
    }
}
