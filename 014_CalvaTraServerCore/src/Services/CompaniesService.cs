/*
 * Keeps the directory of company records in the application database and, for each company, a
 * separate PostgreSQL database. The query methods filter companies with the policy cache and the
 * caller's claims. Updates, adds and deletes go through HandleUpdate, which reloads the server
 * manager's company configuration. Add, AddWithBackup, DuplicateCompany and the DatabaseCreate
 * stage of BulkImport return an id at once and run the slow work in a discarded Task.Run. That
 * work creates the database, migrates, seeds, restores or copies it, and reports progress only as
 * ServerCoreEvent log entries. BulkImport runs a three-stage import from folders under
 * DataExportFolder, where renamed or deleted SQL files record finished stages, and
 * BulkImportOptionsAsync reads those files back to report each folder's state.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Configurations;
using CalvaTra.Events;
using CalvaTra.Events.Models;
using CalvaTra.Server.Core.Areas.Users.Services;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Container;
using CalvaTra.Server.Core.Controllers;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.GraphQL.Mutations.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Companies.Models;
using CalvaTra.Server.Core.Middleware;
using CalvaTra.Server.Core.Services.LegacyServers;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Hangfire;
using Hangfire.Server;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using OpenIddict.Validation.AspNetCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace CalvaTra.Server.Core.Services
{
  /// <summary>
  /// Company repository over ApplicationDbContext. The inherited `context` is the scoped directory
  /// context, while the background tasks make their own contexts through the factories.
  /// </summary>
  public class CompaniesService : Repository<Company, ApplicationDbContext>
  {
    private readonly IConfiguration configuration;
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Makes directory contexts owned by a single background task, so that work does not share the
    /// injected, request-bound context.
    /// </summary>
    private readonly IDbContextFactory<ApplicationDbContext> factory;
    /// <summary>
    /// Opens a context on one company's own database, looked up by company id.
    /// </summary>
    private readonly CompanyDbFactory companyDbFactory;
    private readonly ILogger<CompaniesService> logger;
    private readonly PsqlService psqlService;
    private readonly SeedDataService seedDataService;
    /// <summary>
    /// Root service provider, used to open fresh scopes from background work.
    /// </summary>
    private readonly IHost host;
    /// <summary>
    /// Rows of user, company and policy id that the query methods and UsersWithAccess filter on.
    /// </summary>
    private readonly UserAuthorizationPoliciesCache policiesCache;

    public CompaniesService(ApplicationDbContext context, IConfiguration configuration, IServiceProvider serviceProvider, IDbContextFactory<ApplicationDbContext> factory, CompanyDbFactory companyDbFactory, ILogger<CompaniesService> logger, PsqlService psqlService, SeedDataService seedDataService, IHost host, UserAuthorizationPoliciesCache policiesCache)
    : base(context)
    {
      this.configuration = configuration;
      this.serviceProvider = serviceProvider;
      this.factory = factory;
      this.companyDbFactory = companyDbFactory;
      this.logger = logger;
      this.psqlService = psqlService;
      this.seedDataService = seedDataService;
      this.host = host;
      this.policiesCache = policiesCache;
    }

    /// <summary>
    /// Orders by Number + LegacyServerNumber * 100, so company 5 on legacy server 2 sorts as 205,
    /// after every company on server 1 as long as numbers stay below 100.
    /// </summary>
    public IQueryable<Company> GetCompaniesIsAdminOf(string id, IEnumerable<Claim> claims) => GetActiveOrdered(false, FilterAdminCompaniesForUser(policiesCache.GetCompaniesForAdmin(id), claims), c => c.Number + (c.LegacyServerNumber * 100));
    /// <summary>
    /// Same ordering as above, but the filter also counts the caller's CompanyAdmin and Associate
    /// claims.
    /// </summary>
    public IQueryable<Company> GetCompaniesIsAssociateOf(string id, IEnumerable<Claim> claims) => GetActiveOrdered(false, FilterCompaniesForUser(policiesCache.GetCompaniesForUser(id), claims), c => c.Number + (c.LegacyServerNumber * 100));

    /// <summary>
    /// Writes the name, short name and initials to the company database's "#" SystemSetup row
    /// first, and only then saves the directory row. If the "#" row is missing it throws before the
    /// directory is touched.
    /// </summary>
    public async Task<Company> UpdateAsync(Company company, string shortName, string initials)
    {
      var factory = (CompanyDbFactory)serviceProvider.GetRequiredService(typeof(CompanyDbFactory));
      var db = factory.CreateDbContextFromCompanyId(company.Id);

      if (await db.SystemSetup.FirstOrDefaultAsync(r => r.Id == "#") is SystemSetup setup)
      {
        setup.Name = company.Name;
        setup.ShortName = shortName;
        setup.Initials = initials;

        await db.SaveChangesAsync();
      }
      else
      {
        throw new System.Exception("System setup record not found.");
      }

      // Goes through the overridden UpdateAsync, so HandleUpdate reloads the legacy server
      // configuration after the save.
      var updated = await UpdateAsync(company);

      // The cast throws InvalidCastException if the injected configuration is not a root. Reload
      // makes every provider re-read its source after the directory change.
      var config = (IConfigurationRoot)configuration;
      config.Reload();

      return updated;
    }

    /// <summary>
    /// Copies the other way from UpdateAsync: the company database's SystemSetup name overwrites
    /// the directory name. It saves and reloads configuration only when the two names differ.
    /// </summary>
    public async Task UpdateFromSystemSetup(HttpRequest request)
    {
      var company = await GetFromRequestAsync(request);
      var companyDbContext = (CompanyDbContext)serviceProvider.GetRequiredService(typeof(CompanyDbContext));

      if (company == null)
      {
        throw new ApplicationException("Couldn't find the company in the directory!");
      }

      if (companyDbContext == null)
      {
        throw new ApplicationException("Couldn't find the company database!");
      }

      // Matches the first row whose id starts with "#", where the other methods look for the exact
      // id "#".
      if (await companyDbContext.SystemSetup.Where(r => r.Id.StartsWith("#")).FirstOrDefaultAsync() is SystemSetup setup)
      {
        if (company.Name != setup.Name)
        {
          company.Name = setup.Name;
          // Saves through the injected context, the same one GetFromRequestAsync read the company
          // from, so the changed Name is what gets written.
          await context.SaveChangesAsync();

          var config = (IConfigurationRoot)configuration;
          config.Reload();
        }
      }
      else
      {
        throw new ApplicationException("Couldn't find the system setup record in the company database!");
      }
    }

    /// <summary>
    /// The ids are built in memory with ToList, so EF Core can translate Contains into an SQL IN
    /// list.
    /// </summary>
    public IQueryable<User> UsersWithAccess(string companyId)
    {
      var ids = policiesCache.GetAllPolices().Where(p => p.CompanyId == companyId).Where(p => p.PolicyId == "CompanyAdmin" || p.PolicyId == "CompanyAssociate").Select(p => p.UserId).ToList();

      // System admins, meaning users with a SystemAdmin claim valued "true", are included for
      // every company whether or not they hold a policy.
      return context.Users.Include(u => u.Claims).Where(u => ids.Contains(u.Id) || (u.Claims.Any(c => c.ClaimType == "SystemAdmin" && c.ClaimValue == "true")));
    }

    /// <summary>
    /// Uses the request's company id when present. Otherwise both the LegacyServerNumber and
    /// CompanyNumber integer headers are required. The id path returns null when nothing matches,
    /// but the header path throws, because it uses FirstAsync. Deleted companies are found too.
    /// </summary>
    public async Task<Company> GetFromRequestAsync(HttpRequest request)
    {
      if (request.HasCompanyId())
      {
        return await Get(includeDeleted: true).Where(c => c.Id == request.GetCompanyId()).FirstOrDefaultAsync();
      }
      else
      {
        if (!request.HasHeaderInt("LegacyServerNumber") || !request.HasHeaderInt("CompanyNumber"))
        {
          throw new InvalidOperationException("Request is missing a legacy server number and company number.");
        }

        return await Get(includeDeleted: true).Where(c => c.LegacyServerNumber == request.GetLegacyServerNumber() && c.Number == request.GetHeaderInt("CompanyNumber")).FirstAsync();
      }
    }

    public async Task<string> GetCompanyNameFromRequestAsync(HttpRequest request)
    {
      // A null company from the id path makes the next line throw NullReferenceException.
      var company = await GetFromRequestAsync(request);

      return company.Name;
    }

    /// <summary>
    /// Returned as an expression so the filter becomes part of the SQL query. A SystemAdmin claim
    /// valued "true" lets every company through; anyone else sees only the cache's admin company
    /// ids.
    /// </summary>
    private static Expression<Func<Company, bool>> FilterAdminCompaniesForUser(List<string> companyIds, IEnumerable<Claim> claims)
    {
      if (claims.FirstOrDefault(c => c.Type == "SystemAdmin" && c.Value == "true") == null)
      {
        return c => companyIds.Contains(c.Id);
      }

      return c => true;
    }

    private static Expression<Func<Company, bool>> FilterCompaniesForUser(List<string> companyIds, IEnumerable<Claim> claims)
    {
      if (claims.FirstOrDefault(c => c.Type == "SystemAdmin" && c.Value == "true") == null)
      {
        // The CompanyAdmin and Associate claims count as AdminOrAssociateReq counts them.
        companyIds = companyIds.Concat(claims.Where(c => c.Type == "CompanyAdmin" || c.Type == "Associate").Select(c => c.Value)).ToList();
        // For example, cache ids ["a"] plus a CompanyAdmin claim "b" give ["a","b"]. Duplicate ids
        // are harmless for Contains.
        return c => companyIds.Contains(c.Id);
      }

      return c => true;
    }

    /// <summary>
    /// Read from the Paths:DatabaseExport key, with a fixed Windows path when the key is absent.
    /// BulkImport and BulkImportOptionsAsync look for company folders here.
    /// </summary>
    public string DataExportFolder => configuration.GetValue("Paths:DatabaseExport", @"C:\SOLMEREN Software\Database Export");

    /// <summary>
    /// Each of these overrides lets the base save finish, then reloads the legacy servers.
    /// </summary>
    public override async Task<Company> UpdateAsync(Company model, bool saveNow = true, bool preserveUpdated = false) => await HandleUpdate(base.UpdateAsync(model, saveNow, preserveUpdated));

    public override async Task<Company> AddAsync(Company model, bool saveNow = true) => await HandleUpdate(base.AddAsync(model, saveNow));

    /// <summary>
    /// Returns the new id before any work is done. The caller learns the outcome only from the
    /// logged company_restore_* events, because the background task is discarded and its exceptions
    /// are never observed.
    /// </summary>
    public string AddWithBackup(CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number, string path)
    {
      var companyId = Guid.NewGuid().ToString();

      // Setup task here
      _ = Task.Run(async () =>
      {
        var folderData = seedDataService.GetFolderSeedData();

        var context = factory.CreateDbContext();

        var legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

        // LegacyServerNumber falls back to 0 when no legacy server has legacyServerId.
        var company = new Company
        {
          Id = companyId,
          Added = DateTime.Now,
          ConnectionString = connection.ToString(),
          LegacyServerNumber = legacyServer?.Number ?? 0,
          Number = number,
          Name = names.Name,
        };

        // The directory row and configuration reload come before the database exists, so the new
        // connection string is registered first.
        await context.AddAsync(company);
        await context.SaveChangesAsync();

        var config = (IConfigurationRoot)configuration;
        config.Reload();
        ReloadLegacyServers();

        // Logs an event whose Data property is a JSON CompanyRestoreStatus carrying the company
        // id, message and event id.
        void PostLog(string eventId, string message)
        {
          logger.LogInformation(new ServerCoreEvent(eventId).WithProperty("Data", JsonConvert.SerializeObject(new CompanyRestoreStatus { CompanyId = companyId, Log = message, EventId = eventId })), ServerCoreEvent.Formatter);
        }

        PostLog("company_restore_progress", "Creating database...");

        // Connects through ToPostgresUriString because the target database does not exist yet. The
        // escaping yields -c "CREATE DATABASE \"name\";", so the name is a quoted identifier and
        // keeps its case.
        psqlService.ExecutePSQL($"-d {connection.ToPostgresUriString()} -c \"CREATE DATABASE \\\"{connection.Database}\\\";\"");

        PostLog("company_restore_progress", "Importing data...");

        // psql -f runs the SQL file at path against the new database.
        psqlService.ExecutePSQL($"-d {connection.ToUriString()} -f \"{path}\"");

        PostLog("company_restore_finished", "Restore finished.");
      });

      return companyId;
    }

    /// <summary>
    /// Returns the id right after logging company_add_started. Because the task may already be
    /// running, that event is not guaranteed to come before the task's own progress events.
    /// </summary>
    public string Add(CompanyNames names, List<SeedDataOption> seedData, PostgresConnectionInfo connection, string legacyServerId, int number, string clientAppUrl = null, string notes = null)
    {
      var companyId = Guid.NewGuid().ToString();

      void PostLog(string eventId, string message)
      {
        logger.LogInformation(new ServerCoreEvent(eventId).WithProperty("Data", JsonConvert.SerializeObject(new CompanyAddStatus { CompanyId = companyId, Log = message, EventId = eventId })), ServerCoreEvent.Formatter);
      }

      // Setup task here
      _ = Task.Run(async () =>
      {
        // Item1 carries MaxMigration, the schema version the seed folder was exported at, and
        // Item2 the tree of seed options on disk.
        var folderData = seedDataService.GetFolderSeedData();

        var context = factory.CreateDbContext();

        var legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

        var company = new Company
        {
          Id = companyId,
          Added = DateTime.Now,
          ConnectionString = connection.ToString(),
          LegacyServerNumber = legacyServer?.Number ?? 0,
          Number = number,
          Name = names.Name,
          ClientAppUrl = clientAppUrl,
          Notes = notes,
        };

        await context.AddAsync(company);
        await context.SaveChangesAsync();

        var config = (IConfigurationRoot)configuration;
        config.Reload();
        ReloadLegacyServers();

        // Recursive import. With no category it walks seedData's top level. With a category it
        // walks the Items of the top-level seedData entry of that key, so lookups reach only one
        // level down.
        async Task ImportData(string category = null)
        {
          // Each call, including each recursive one, opens and disposes its own company context.
          using var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id);

          var imports = seedData;

          if (category != null)
          {
            imports = seedData.FirstOrDefault(d => d.Key == category)?.Items ?? new List<SeedDataOption>();
          }

          // Keeps options selected themselves or with any selected child. For example, {Key
          // "Items", Value false, Items [{Key "FC", Value true}]} passes, recurses as
          // ImportData("Items"), and then FC is looked up under the "Items" entry of
          // folderData.Item2.
          foreach (var option in imports.Where(d =>
          {
            if (d.Value != true)
            {
              return d.Items?.Any(dd => dd.Value == true) ?? false;
            }

            return true;
          }))
          {
            // A category option is never imported itself; only its children are.
            if (option.Items?.Any() ?? false)
            {
              await ImportData(option.Key);
              continue;
            }

            PostLog("company_add_progress", $"Importing {option.Name}...");

            SeedDataOption import;

            if (category != null)
            {
              import = folderData.Item2.FirstOrDefault(d => d.Key == category)?.Items?.FirstOrDefault(i => i.Key == option.Key);
            }
            else
            {
              import = folderData.Item2.FirstOrDefault(d => d.Key == option.Key);
            }

            // When the folder has an entry, its CSV is loaded from SeedData/key, or
            // SeedData/category/key, under the application's base directory.
            if (import != null)
            {
              var directory = System.IO.Path.Combine(System.AppContext.BaseDirectory, "SeedData");

              if (category != null)
              {
                directory = System.IO.Path.Combine(directory, category, import.Key);
              }
              else
              {
                directory = System.IO.Path.Combine(directory, import.Key);
              }

              // Escapes backslashes and single quotes for the E'' escape-string literal that COPY
              // reads the path from.
              directory = directory.Replace(@"\", @"\\").Replace("'", "\\'");
              directory = directory.Replace(@"\", @"\\").Replace("'", "\\'");

              // COPY FROM a file path is read by the PostgreSQL server itself, so the path must be
              // reachable from the database host. import.Table names the target table.
              var commandText = $"COPY {import.Table} FROM E'{directory}' CSV;";

              psqlService.ExecutePSQL("-d " + company.DatabaseConnection.ToUriString() + " -c \"" + commandText + "\"");
            }
            else
            {
              // Without a folder entry, only the keys listed here get fixed rows added through EF
              // Core; any other key adds nothing.
              if (option.Key == "CustomerTypes")
              {
                await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.CustomerType { Id = "", Description = "(none)" });
                await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.CustomerType { Id = @"""", Description = "Default Type" });
                await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.CustomerType { Id = "C", Description = "Commercial" });
                await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.CustomerType { Id = "M", Description = "Municipal" });
                await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.CustomerType { Id = "R", Description = "Residential" });
              }
              else if (category == "Items")
              {
                if (option.Key == @"""")
                {
                  await dbContext.AddAsync(new CalvaTra.DataModels.Items.Item { Id = @"""", Description = "Default Item" });
                }
                else if (option.Key == ".PA")
                {
                  await dbContext.AddAsync(new CalvaTra.DataModels.Items.Item { Id = ".PA", Description = "PA Sales Tax" });
                }
                else if (option.Key == "FC")
                {
                  await dbContext.AddAsync(new CalvaTra.DataModels.Items.Item { Id = "FC", Description = "Finance Charge" });
                }
              }
              else if (category == "Vendor")
              {
                if (option.Key == "$")
                {
                  await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.Vendor { Id = "$", Name = "Deposit Entry" });
                }
              }
              else if (category == "Customer")
              {
                if (option.Key == @"""")
                {
                  await dbContext.AddAsync(new CalvaTra.DataModels.Contacts.Customer { Id = @"""", Name = "Default Customer" });
                }
              }
            }

            // Saves once per option. After a COPY nothing is pending, so the save has nothing to
            // write.
            await dbContext.SaveChangesAsync();
          }
        }

        PostLog("company_add_progress", "Applying migrations...");

        var companyDbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id);

        // EF Core migration ids begin with a timestamp, so sorting by name puts them in applied
        // order.
        var pendingMigrations = (await companyDbContext.Database.GetPendingMigrationsAsync()).OrderBy(m => m);

        // The migration loop, seed import and SystemSetup write all run only while that named
        // migration is still pending. Otherwise only the finished event is logged.
        if (pendingMigrations.Any(m => m == "20200201201736_Initialize_Version_15.18_Database"))
        {
          foreach (var migration in pendingMigrations)
          {
            try
            {
              IMigrator migrator = companyDbContext.Database.GetService<IMigrator>();

              // MigrateAsync with a target migrates only up to that migration. Stepping one at a
              // time lets the import run at exactly the schema version the seed data matches.
              await migrator.MigrateAsync(migration);
            }
            catch (System.Exception ex)
            {
              logger.LogError(ex, $"Error applying migrations {migration}.");
              // Rethrowing ends the background task, so no company_add_finished event is logged.
              throw;
            }

            // Seed data is imported once the schema reaches the version it was exported from
            if (migration == folderData.Item1.MaxMigration)
            {
              await ImportData();
            }
          }

          // A new context, so the SystemSetup read happens after the migrations and seed imports.
          companyDbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id);

          // Updates the "#" row if seeding or a migration created it, and inserts it otherwise.
          if (await companyDbContext.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#") is SystemSetup systemSetup)
          {
            systemSetup.Name = company.Name;
            systemSetup.ShortName = names.ShortName;
            systemSetup.Initials = names.Initials;

            await companyDbContext.SaveChangesAsync();
          }
          else
          {
            await companyDbContext.AddAsync(new SystemSetup { Id = "#", Name = company.Name, ShortName = names.ShortName, Initials = names.Initials });
            await companyDbContext.SaveChangesAsync();
          }
        }

        PostLog("company_add_finished", "Company creation finished.");
      });

      PostLog("company_add_started", "Company creation started.");

      return companyId;
    }

    /// <summary>
    /// Same pattern as Add, but the id is a Guid and progress is reported as CompanyDuplicateStatus
    /// events.
    /// </summary>
    public Guid DuplicateCompany(string sourceCompanyId, int number, string legacyServerId, CompanyNames name, PostgresConnectionInfo connection)
    {
      var companyId = Guid.NewGuid();

      void PostLog(string eventId, string message)
      {
        logger.LogInformation(new ServerCoreEvent(eventId).WithProperty("Data", JsonConvert.SerializeObject(new CompanyDuplicateStatus { CompanyId = companyId, Log = message, EventId = eventId })), ServerCoreEvent.Formatter);
      }

      // Setup task here
      _ = Task.Run(async () =>
      {
        var context = factory.CreateDbContext();

        var legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

        var sourceCompany = await context.Companies.FirstOrDefaultAsync(c => c.Id == sourceCompanyId);

        // If no company has sourceCompanyId, this line throws and the task ends without the
        // finished event.
        var sourceConnection = new PostgresConnectionInfo(sourceCompany.ConnectionString);

        // Issued while connected to the source database. CREATE DATABASE only needs a connection
        // to the same server.
        psqlService.ExecutePSQL($"-d {sourceConnection.ToUriString()} -c \"CREATE DATABASE \\\"{connection.Database}\\\";\"");

        // The same pipe through /bin/sh where there is no cmd.exe.
        var (_, _) = OperatingSystem.IsWindows()
          ? psqlService.ExecutePSQL($@"/C """"{psqlService.PgDump}"" -d {sourceConnection.ToUriString()} | ""{psqlService.PSQL}"" {connection.ToUriString()}""", exe: @"C:\Windows\System32\cmd.exe")
          : psqlService.ExecutePSQL($"-c \"'{psqlService.PgDump}' -d '{sourceConnection.ToUriString()}' | '{psqlService.PSQL}' '{connection.ToUriString()}'\"", exe: "/bin/sh");

        // The directory row is written only after the dump has been piped into the new database.
        var newCompany = new Company { Id = companyId.ToString(), Added = DateTime.Now, ConnectionString = connection.ToString(), Name = name.Name, Number = number, LegacyServerNumber = legacyServer?.Number ?? 0 };

        await context.AddAsync(newCompany);
        await context.SaveChangesAsync();

        var config = (IConfigurationRoot)configuration;
        config.Reload();
        ReloadLegacyServers();

        var dbContext = companyDbFactory.CreateDbContextFromCompanyId(companyId.ToString());

        // With no "#" row nothing is changed, and the save that follows writes nothing.
        if (await dbContext.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#") is SystemSetup systemSetup)
        {
          systemSetup.Name = name.Name;
          systemSetup.ShortName = name.ShortName;
          systemSetup.Initials = name.Initials;
        }

        await dbContext.SaveChangesAsync();

        PostLog("company_duplication_finished", "Company duplication is finished.");
      });

      PostLog("company_duplication_started", "Company duplication started.");

      return companyId;
    }

    public override async Task<Company> DeleteAsync(Company model, bool saveNow = true) => await HandleUpdate(base.DeleteAsync(model, saveNow));

    public override async Task<Company> DeleteAsync(string id, bool saveNow = true) => await HandleUpdate(base.DeleteAsync(id, saveNow));

    /// <summary>
    /// Awaiting first means the reload sees the saved state. If the base operation throws, the
    /// reload is skipped and the exception propagates.
    /// </summary>
    private async Task<T> HandleUpdate<T>(Task<T> update)
    {
      var company = await update;

      ReloadLegacyServers();

      return company;
    }

    /// <summary>
    /// Reads the Companies set directly instead of going through Get and its includeDeleted option.
    /// </summary>
    public async Task<List<Company>> ListAsync() => await context.Companies.ToListAsync();

    // A scope of its own, as the saves in the background outlive the request's scope.
    private void ReloadLegacyServers()
    {
      // The scope and the services taken from it are disposed when the method returns.
      using var scope = host.Services.CreateScope();
      var servers = scope.ServiceProvider.GetRequiredService<ServerManagerService>();

      // The server manager gets a CompaniesService from the new scope, so it reads companies
      // through that scope's context, not this instance's.
      servers.LoadCompanyConfiguration(scope.ServiceProvider.GetRequiredService<CompaniesService>());
    }

    /// <summary>
    /// The stages are called in the order declared. The files in each folder record which stages
    /// are done.
    /// </summary>
    public enum BulkImportStage
    {
      DatabaseCreate,
      DataImport,
      DatabaseMigration,
    }

    /// <summary>
    /// The company is looked up by Name before the switch. DataImport and DatabaseMigration return
    /// an empty status when no company has that name; DatabaseCreate does not use it.
    /// </summary>
    public CompanyImportStatus BulkImport(BulkImportStage stage, string folderName, string name, string legacyServerId = null)
    {
      var company = context.Companies.FirstOrDefault(c => c.Name == name);

      // The stage decides which one of the three status fields carries eventId. For example, with
      // DataImport, "company_import_data_error" fills DataImportStatus and leaves the other two
      // null.
      void PostLog(string eventId, string status, Company company)
      {
        logger.LogInformation(new ServerCoreEvent(eventId)
          .WithProperty("Data", JsonConvert.SerializeObject(new CompanyImportStatus
          {
            CompanyId = company.Id,
            DatabaseCreationStatus = stage == BulkImportStage.DatabaseCreate ? eventId : null,
            DataImportStatus = stage == BulkImportStage.DataImport ? eventId : null,
            MigrationStatus = stage == BulkImportStage.DatabaseMigration ? eventId : null,
            Name = company.Name,
            Log = status,
          })), ServerCoreEvent.Formatter);
      }

      async Task ImportData(Company company)
      {
        try
        {
          var scope = host.Services.CreateScope();
          var userService = scope.ServiceProvider.GetRequiredService<SOLMERENUsersService>();
          var baseDirectory = System.IO.Path.Combine(DataExportFolder, folderName);

          // Opened with longTimeout, since single lines of a bulk import can run long.
          using var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id, longTimeout: true);

          var originalFile = System.IO.Path.Combine(baseDirectory, "Data Import.sql");

          var completedLines = new List<string>();

          var lines = System.IO.File.ReadAllLines(originalFile);

          foreach (var line in lines)
          {
            using var transaction = await dbContext.Database.BeginTransactionAsync();

            try
            {
              await dbContext.Database.ExecuteSqlRawAsync(line);
              await transaction.CommitAsync();

              completedLines.Add(line);
            }
            catch (PostgresException e)
            {
              await transaction.RollbackAsync();

              PostLog("company_import_data_error", $"Postgres Error: {e.Message}", company);

              await WriteResults(baseDirectory, completedLines, lines, originalFile);

              return;
            }
          }

          await WriteResults(baseDirectory, completedLines, lines, originalFile);

          PostLog("company_import_data_progress", "Vaccuming data...", company);

          // VACUUM FULL ANALYZE reclaims space and refreshes planner statistics after the bulk
          // load. PostgreSQL refuses VACUUM inside a transaction block, so it runs outside the
          // per-line transactions.
          await dbContext.Database.ExecuteSqlRawAsync("VACUUM FULL ANALYZE;");

          PostLog("company_import_data_progress", "Importing users...", company);

          // Users are imported by company number and id, after the data they belong to is loaded.
          var userResult = await userService.ImportAllUsersAsync(company.Number, company.Id);

          PostLog("company_import_data_finished", "Data import completed succesfully.", company);
        }
        catch (Exception e)
        {
          // Any other failure, such as a missing file, is logged here without writing the results
          // files.
          PostLog("company_import_data_error", $"Data import aborted with errors: {e.Message}", company);
        }
      }

      // Applies the pending migrations one at a time. A failure is logged with its migration name,
      // then caught below and posted as company_import_migrate_error.
      async Task MigrateData(Company company)
      {
        try
        {
          var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id);

          var pendingMigrations = await dbContext.Database.GetPendingMigrationsAsync();

          foreach (var migration in pendingMigrations)
          {
            try
            {
              IMigrator migrator = dbContext.Database.GetService<IMigrator>();

              await migrator.MigrateAsync(migration);
            }
            catch (System.Exception ex)
            {
              logger.LogError(ex, $"Error applying migrations {migration}.");
              throw;
            }
          }

          PostLog("company_import_migrate_finished", "Migrations applied succesfully.", company);
        }
        catch (Exception e)
        {
          PostLog("company_import_migrate_error", $"Data import aborted with errors: {e.Message}", company);
        }
      }

      switch (stage)
      {
        case BulkImportStage.DatabaseCreate:
          // The id is made before the task starts, so the returned status and the task's events
          // carry the same company id.
          var companyId = Guid.NewGuid().ToString();
          _ = Task.Run(async () =>
          {
            try
            {
              using var context = factory.CreateDbContext();

              var legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

              var path = Path.Combine(DataExportFolder, folderName);

              // The company database goes on the same server as the directory, under the database
              // name name.
              var connectionString = new PostgresConnectionInfo(configuration.GetConnectionString("DefaultConnection"));

              connectionString.Database = name;

              var parseNumber = 1;
              // Takes the number from the last three characters, so "Co042" gives 42. A failed
              // TryParse sets parseNumber to 0, not 1. A name shorter than three characters
              // throws, and the outer catch logs the error.
              var parsed = int.TryParse(name.Substring(name.Length - 3, 3), out parseNumber);

              var number = parseNumber;

              // A collision is checked across all companies. The replacement is the highest number
              // on the same legacy server plus one: if 42 is taken and the server's highest is 57,
              // the company gets 58, or 1 when the server has none.
              if (await context.Companies.FirstOrDefaultAsync(c => c.Number == parseNumber) != null)
              {
                number = (await context.Companies.Where(c => c.LegacyServerNumber == (legacyServer == null ? 0 : legacyServer.Number)).OrderBy(c => c.Number).LastOrDefaultAsync(c => true))?.Number ?? 0;

                number++;
              }

              var company = new Company
              {
                Id = companyId,
                Added = DateTime.Now,
                Name = name,
                ConnectionString = connectionString.ToString(),
                LegacyServerNumber = legacyServer?.Number ?? 0,
                Number = number,
              };

              await context.Companies.AddAsync(company);
              await context.SaveChangesAsync();

              var config = (IConfigurationRoot)configuration;
              config.Reload();

              using var dbContext = companyDbFactory.CreateDbContextFromCompanyId(companyId);

              try
              {
                // Migrating brings the new database to the current schema. The folder's SQL file
                // is never executed here.
                var pendingMigrations = await dbContext.Database.GetPendingMigrationsAsync();

                foreach (var migration in pendingMigrations)
                {
                  // Loop through each migration in order and apply it individually
                  try
                  {
                    IMigrator migrator = dbContext.Database.GetService<IMigrator>();

                    await migrator.MigrateAsync(migration);
                  }
                  catch (System.Exception ex)
                  {
                    logger.LogError(ex, $"Error applying migrations {migration}.");
                    throw;
                  }
                }

                // The rename is the stage marker: BulkImportOptionsAsync treats a folder without
                // "Create Database.sql" as created. If the file is missing, Move throws and the
                // stage is reported as an error.
                File.Move(System.IO.Path.Combine(path, "Create Database.sql"), System.IO.Path.Combine(path, "Create Database.sql.completed"));

                PostLog("company_import_create_finished", "Database created and linked.", company);
              }
              catch (Exception e)
              {
                throw e;
              }
            }
            catch (Exception e)
            {
              // The saved company is out of scope here, so the event gets a Company built from
              // just the name and id.
              PostLog("company_import_create_error", $"Database creation aborted with errors: {e.Message}", new Company { Name = name, Id = companyId });
            }
          });

          // Returned at once with a progress status; completion or failure arrives only as a
          // logged event.
          return new CompanyImportStatus { CompanyId = companyId, Name = name, DatabaseCreationStatus = "company_import_create_progress", Log = "Database creation started..." };
        case BulkImportStage.DataImport:
          if (company == null) return new CompanyImportStatus();

          _ = Task.Run(() => ImportData(company));

          return new CompanyImportStatus { CompanyId = company.Id, Name = company.Name, DataImportStatus = "company_import_data_progress", Log = "Importing data..." };
        case BulkImportStage.DatabaseMigration:
          if (company == null) return new CompanyImportStatus();

          _ = Task.Run(() => MigrateData(company));

          return new CompanyImportStatus { CompanyId = company.Id, Name = company.Name, MigrationStatus = "company_import_migrate_progress", Log = "Starting database migration..." };
        default:
          throw new InvalidOperationException("Reached CompaniesService Bulk Import section with no operation selected.");
      }
    }

    /// <summary>
    /// Appends the executed lines to "Data Import.sql.completed", then keeps in the original file
    /// only the lines not yet run.
    /// </summary>
    private static async Task<string[]> WriteResults(string baseDirectory, List<string> completedLines, string[] lines, string originalFile)
    {
      var completedPath = System.IO.Path.Combine(baseDirectory, "Data Import.sql.completed");
      if (System.IO.File.Exists(completedPath))
      {
        System.IO.File.Create(completedPath).Close();
      }

      await System.IO.File.AppendAllLinesAsync(completedPath, completedLines);

      // Compares by text, so every line whose text matches a completed line is dropped.
      lines = lines.Where(l => !completedLines.Any(c => c == l)).ToArray();

      // With nothing left the original is deleted, and its absence tells BulkImportOptionsAsync
      // the data stage is done.
      if (lines.Any())
      {
        System.IO.File.WriteAllLines(originalFile, lines);
      }
      else
      {
        System.IO.File.Delete(originalFile);
      }

      return lines;
    }

    /// <summary>
    /// Each subfolder of DataExportFolder is one company. Its stages are judged from which files
    /// exist, and a missing export folder gives an empty list.
    /// </summary>
    public async Task<List<CompanyImportStatus>> BulkImportOptionsAsync()
    {
      if (!System.IO.Directory.Exists(DataExportFolder))
      {
        return new List<CompanyImportStatus>();
      }

      // Each company folder we will find
      var folders = System.IO.Directory.GetDirectories(DataExportFolder);

      // The companies we will actually return
      var companies = new List<CompanyImportStatus>();

      // All available companies that match up to folders
      var dbCompanies = await context.Companies.ToListAsync();

      foreach (var folder in folders)
      {
        var info = new DirectoryInfo(folder);
        var files = info.GetFiles();

        var createDbCompleted = !files.Any(f => f.Name == "Create Database.sql");
        // Reads the .completed copy once the original is gone. If neither file exists, the read
        // throws FileNotFoundException. The name is the text between the last CREATE DATABASE "
        // and the next quote, so `CREATE DATABASE "Co001";` gives Co001.
        var fileText = await System.IO.File.ReadAllTextAsync(System.IO.Path.Combine(info.FullName, createDbCompleted ? "Create Database.sql.completed" : "Create Database.sql"));

        // Parse the create database.sql file to get the name of the company
        var name = fileText.Split(@"CREATE DATABASE """, StringSplitOptions.None).Last().Split(@"""", StringSplitOptions.None).First();

        var dataImportCompleted = !files.Any(f => f.Name == "Data Import.sql");

        // Only display companies that create and import are done
        bool? migrationsPending = null;

        // Pending migrations are checked only when both earlier stages are done and a directory
        // company has that exact name. Otherwise migrationsPending stays null.
        if (createDbCompleted && dataImportCompleted)
        {
          var company = dbCompanies.FirstOrDefault(c => c.Name == name);

          if (company != null)
          {
            var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id);
            var outstandingMigrations = await dbContext.Database.GetPendingMigrationsAsync();
            migrationsPending = outstandingMigrations.Any();
          }
        }

        // Size sums the bytes of every file under the Data subfolder, and enumerating it throws if
        // that folder is missing. MigrationStatus is finished only when the check ran and found
        // nothing pending.
        companies.Add(new CompanyImportStatus
        {
          Name = name,
          FolderName = info.Name,
          Size = new System.IO.DirectoryInfo(System.IO.Path.Combine(folder, "Data")).EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length),
          DatabaseCreationStatus = createDbCompleted ? "company_import_create_finished" : null,
          DataImportStatus = dataImportCompleted ? "company_import_data_finished" : null,
          MigrationStatus = migrationsPending.HasValue ? (migrationsPending.Value ? null : "company_import_migrate_finished") : null,
        });
      }

      return companies;
    }
  }
}
