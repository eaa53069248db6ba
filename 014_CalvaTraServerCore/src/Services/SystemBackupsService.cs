/*
 * Creates, lists, uploads, deletes, downloads and restores PostgreSQL backups of the database
 * named by the DefaultConnection connection string, using inherited helpers for the backups
 * folder, file listing, deletion, download and running psql. A new backup parses the connection
 * string, hands a timestamped .pgsql path to ExecutePSQL, then logs an event. Uploads and restore
 * targets are kept inside the backups folder by ResolveBackupFilePath. A restore runs four psql
 * steps in a fixed order and logs its start and its outcome. After a successful restore it clears
 * the Npgsql pools, reloads configuration and invalidates the authorization policy cache.
 */
using CalvaTra.Events;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services.Backups.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// Adds connection-string parsing, upload, path confinement and the full restore sequence to
    /// the inherited backup operations.
    /// </summary>
    public class SystemBackupsService : Services.Backups.BaseBackupsService
    {
        /// <summary>
        /// Read for DefaultConnection and Backups:MaintenanceDatabase.
        /// </summary>
        private readonly IConfiguration config;

        /// <summary>
        /// Used only after a restore, to open a service scope for reloading configuration and
        /// clearing the policy cache.
        /// </summary>
        private readonly IHost host;

        public SystemBackupsService(IConfiguration config, IHost host, ApplicationDbContext context, ILogger<Services.Backups.BaseBackupsService> logger, PsqlService pgsqlService, CompanyDbFactory factory) : base(context, config, logger, pgsqlService, factory)
        {
            this.config = config;
            // The logger field is inherited; it is assigned here as well.
            this.logger = logger;
            this.host = host;
        }

        public async Task RunBackupNowAsync()
        {
            string backupsPath = await GetBackupsPathAsync(null, null);

            // Trimming the final ';' avoids an empty last entry, which has no '=' and would make
            // the [1] index below throw. For example, "Server=db;Port=5432;" becomes
            // "Server=db;Port=5432".
            var connectionString = config.GetConnectionString("DefaultConnection").TrimEnd(';');

            // Splits "Key=Value" pairs on ';' and the first '=', so a value keeps any further '='.
            // A repeated key throws. The keys read below must be present with exactly this
            // spelling and case.
            Dictionary<string, string> conStringBits = connectionString.Split(";").ToList().ToDictionary(bits => bits.Split("=", 2)[0], bits => bits.Split("=", 2)[1]);
            // int.Parse throws FormatException if Port is not numeric; a missing key throws
            // KeyNotFoundException.
            PostgresConnectionInfo con = new PostgresConnectionInfo()
            {
                Database = conStringBits["Database"],
                UserId = conStringBits["User Id"],
                Password = conStringBits["Password"],
                Server = conStringBits["Server"],
                Port = int.Parse(conStringBits["Port"]),
            };

            // The name uses local time on a 12-hour clock ("hh"), so the AM/PM designator ("tt")
            // is what keeps a morning and an evening backup from sharing a name.
            string backupDest = Path.Combine(backupsPath, $"solmeren_server_core_{DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss-tt")}.pgsql");
            // The password is URI-escaped so characters such as '@' or ':' do not break the URL.
            // For example, "p@ss" becomes "p%40ss".
            ExecutePSQL($"-d postgres://{con.UserId}:{Uri.EscapeDataString(con.Password)}@{con.Server}:{con.Port}/{con.Database} -f \"{backupDest}\"", backupDest, null, true, false);
            await SetBackupHeaderAsync(backupDest, null);
            // FileInfo is created after the header step, so the size logged below is read from the
            // file as it stands after that step.
            var fileInfo = new FileInfo(backupDest);

            // Created is the time of logging, not the file's own timestamp.
            logger.Log(LogLevel.Information, default(EventId), new ServerCoreEvent("system_backup_created").WithProperty("Data", JsonConvert.SerializeObject(new SystemBackup
            {
                Created = DateTime.Now,
                Name = fileInfo.Name,
                Size = fileInfo.Length,
                Status = "ready"
            })), null, ServerCoreEvent.Formatter);
        }

        public async Task<List<SystemBackup>> FindBackupFilesAsync()
        {
            List<FileInfo> fileInfos = await FindBackupFilesAsync(null);
            // Created comes from the file system's creation time, and every listed file is
            // reported as "ready".
            return fileInfos.Select<FileInfo, SystemBackup>(fe => new SystemBackup {
                Name = fe.Name,
                Created = fe.CreationTime,
                Size = fe.Length,
                Status = "ready"
            }).ToList();
        }

        public async Task<SystemBackup> CreateBackupFromStreamAsync(Stream stream, string fileName)
        {
            // Resolving the path first means a name that escapes the backups folder throws before
            // any file is created.
            string path = ResolveBackupFilePath(await GetBackupsPathAsync(null, null), fileName);

            using (Stream outStream = File.Create(path))
            {
                await stream.CopyToAsync(outStream);
                // Size is read from the source stream, so the stream must support Length. Name is
                // the caller's name, not the resolved full path.
                return new SystemBackup
                {
                    Created = DateTime.Now,
                    Name = fileName,
                    Size = stream.Length,
                    Status = "ready"
                };
            }
        }


        private static string ResolveBackupFilePath(string backupsPath, string fileName)
        {
            // An empty backups path falls back to the current working directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(backupsPath) ? "." : backupsPath);
            // The trailing separator makes the prefix test exact: base "/b/backups" must not
            // accept "/b/backups2/x".
            string baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName ?? string.Empty));
            // "a.pgsql" resolves to base/a.pgsql and passes. "../a.pgsql" or an absolute path
            // elsewhere resolves outside the base and throws. An empty name resolves to the base
            // itself, which lacks the trailing separator, so it throws too.
            if (!fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal))
                throw new ArgumentException("The backup file name must refer to a file inside the backups folder.", nameof(fileName));
            return fullPath;
        }

        /// <summary>
        /// Delegates to the inherited overload with null as the second argument, as the other base
        /// calls here do.
        /// </summary>
        public async Task DeleteBackupAsync(string fileName) => await DeleteBackupAsync(fileName, null);

        public async Task<FileStreamResult> DownloadBackupAsync(string fileName)
        {
            return await DownloadBackupAsync(fileName, null);
        }

        public async Task RestoreBackupAsync(string fileName)
        {

            var connectionString = config.GetConnectionString("DefaultConnection").TrimEnd(';');

            Dictionary<string, string> conStringBits = connectionString.Split(";").ToList().ToDictionary(bits => bits.Split("=", 2)[0], bits => bits.Split("=", 2)[1]);
           
            PostgresConnectionInfo con = new PostgresConnectionInfo()
            {
                Database = conStringBits["Database"],
                UserId = conStringBits["User Id"],
                Password = conStringBits["Password"],
                Server = conStringBits["Server"],
                Port = int.Parse(conStringBits["Port"].ToLower()),
            };

            // The name may arrive HTML-encoded (e.g. "&amp;" for "&"). It is decoded before the
            // path check so the check sees the real name.
            fileName = HttpUtility.HtmlDecode(fileName);
            string filePath = ResolveBackupFilePath(await GetBackupsPathAsync(null, null), fileName);

            // Both start and end events read Name and Length from this FileInfo.
            var fileInfo = new FileInfo(filePath);


            logger.Log(LogLevel.Information, default(EventId), new ServerCoreEvent("system_backup_restoring").WithProperty("Data", JsonConvert.SerializeObject(new SystemBackup
            {
                Created = DateTime.Now,
                Name = fileInfo.Name,
                Size = fileInfo.Length,
                Status = "restoring"
            })), null, ServerCoreEvent.Formatter);

            if (File.Exists(filePath))
            {
                // Do the dbcreation bits
                string dbConString = string.Format("postgres://{0}:{1}@{2}:{3}/\"{4}\"", con.UserId, Uri.EscapeDataString(con.Password), con.Server, con.Port, con.Database);
                // The maintenance steps connect to the Backups:MaintenanceDatabase database instead;
                // the target cannot be dropped while psql is connected to it.
                string postgresDbConString = string.Format("postgres://{0}:{1}@{2}:{3}/\"{4}\"", con.UserId, Uri.EscapeDataString(con.Password), con.Server, con.Port, this.config.GetValue("Backups:MaintenanceDatabase", "abcserver.core_v16.5"));

                // A single script file in the application directory is overwritten for each
                // maintenance step.
                string createFile = Path.Combine(AppContext.BaseDirectory, $"createdb.sql");

                // Ends every session on the target database so that it can be dropped. Single
                // quotes are doubled for the SQL literal: a'b becomes a''b.
                string contents = $"SELECT pg_terminate_backend (pg_stat_activity.pid) FROM pg_stat_activity WHERE pg_stat_activity.datname = '{con.Database.Replace("'", "''")}';";
                await File.WriteAllTextAsync(createFile, contents);
                var createScriptResult = ExecutePSQL($"-d {postgresDbConString} -f \"{createFile}\"", fileName, null, false, true);
                // A failed step is reported as failed and ends the restore before the next step; the
                // pools are cleared as at the end, since the first step may have ended their sessions.
                if (!createScriptResult.Item1)
                {
                    premature(true);
                    Npgsql.NpgsqlConnection.ClearAllPools();
                    return;
                }

                // Double quotes are doubled for the quoted identifier: a"b becomes "a""b".
                contents = $"DROP DATABASE IF EXISTS \"{con.Database.Replace("\"", "\"\"")}\";";
                await File.WriteAllTextAsync(createFile, contents);
                createScriptResult = ExecutePSQL($"-d {postgresDbConString} -f \"{createFile}\"", fileName, null, false, true);
                if (!createScriptResult.Item1)
                {
                    premature(true);
                    Npgsql.NpgsqlConnection.ClearAllPools();
                    return;
                }

                // template0 is used because PostgreSQL only allows a different encoding or
                // collation from that template. CONNECTION LIMIT -1 means no limit.
                contents = $"CREATE DATABASE \"{con.Database.Replace("\"", "\"\"")}\"" + Environment.NewLine +
                            $"WITH ENCODING = 'UTF8'" + Environment.NewLine +
                            $"TEMPLATE = template0" + Environment.NewLine +
                            $"LC_COLLATE = 'C'" + Environment.NewLine +
                            $"CONNECTION LIMIT = -1;";
                await File.WriteAllTextAsync(createFile, contents);
                createScriptResult = ExecutePSQL($"-d {postgresDbConString} -f \"{createFile}\"", fileName, null, false, true);
                if (!createScriptResult.Item1)
                {
                    premature(true);
                    Npgsql.NpgsqlConnection.ClearAllPools();
                    return;
                }

                // now restore the .pgsql file
                createScriptResult = ExecutePSQL($"-d {dbConString} -f \"{filePath}\"", fileName, null, false, true);
                if (!createScriptResult.Item1)
                {
                    premature(true);
                    Npgsql.NpgsqlConnection.ClearAllPools();
                    return;
                }

                // The first step ended this application's own pooled connections too.
                Npgsql.NpgsqlConnection.ClearAllPools();

                // Reload config
                var scope = host.Services.CreateScope();
                var scopedServices = scope.ServiceProvider;
                // This local variable hides the config field; the value is taken from the new
                // scope.
                IConfiguration config = (IConfiguration)scopedServices.GetRequiredService<IConfiguration>();

                // The cast throws InvalidCastException unless the registered IConfiguration is an
                // IConfigurationRoot.
                IConfigurationRoot configRoot = (IConfigurationRoot)config;

                // Makes every configuration provider reread its source.
                configRoot.Reload();

                UserAuthorizationPoliciesCache authCache = (UserAuthorizationPoliciesCache)scopedServices.GetRequiredService<UserAuthorizationPoliciesCache>();
                // Cached authorization policies may reflect the database as it was before the
                // restore, so they are invalidated here.
                authCache.InvalidateCache(null);
            }

            // Reached only after all four steps succeed, or when the file does not exist; logs the
            // status "restored".
            premature();

            // A local function, so it captures fileInfo. Passing true logs the status "failed".
            void premature(bool premature = false)
                => logger.Log(LogLevel.Information, default(EventId), new ServerCoreEvent("system_backup_restoring").WithProperty("Data", JsonConvert.SerializeObject(new SystemBackup
                {
                    Created = DateTime.Now,
                    Name = fileInfo.Name,
                    Size = fileInfo.Length,
                    Status = premature ? "failed" : "restored"
                })), null, ServerCoreEvent.Formatter);
        }
    }
}
