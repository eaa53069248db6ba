using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalvaTra.Events;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services.Backups.Models;
using CalvaTra.Server.Core.Utils;
using CalvaTra.Server.Data;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace CalvaTra.Server.Core.Services.Backups
{
    public class BaseBackupsService
    {

        public ApplicationDbContext context;
        public CompanyDbFactory dbFactory;
        public IConfiguration configuration;
        public ILogger<BaseBackupsService> logger;
        public PsqlService pgsqlService;

        public BaseBackupsService(ApplicationDbContext context, IConfiguration configuration, ILogger<BaseBackupsService> logger, PsqlService pgsqlService, CompanyDbFactory dbFactory)
        {
            this.context = context;
            this.configuration = configuration;
            this.logger = logger;
            this.pgsqlService = pgsqlService;
            this.dbFactory = dbFactory;
        }

        public string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;
        public string PgDump => Path.Combine(GetPostgresBinPath(), RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "pg_dump.exe" : "pg_dump");

        public async Task<string> GetBackupsPathAsync(string? companyId = default, string? folderOverride = default)
        {
            var backupsPath = configuration.GetSection("Paths:Backups").Value;
            if (string.IsNullOrEmpty(companyId))
            {
                if (string.IsNullOrEmpty(folderOverride))
                {
                    CreateIfNotExistsDir(backupsPath);
                    return backupsPath;
                }
                else
                {
                    var path = Path.Combine(backupsPath, folderOverride);
                    CreateIfNotExistsDir(path);
                    return path;
                }
            }
            var company = await context.Companies.FirstOrDefaultAsync(c => c.Id == companyId);
            var safeCompanyName = Regex.Replace(company.Name, @"[^A-Za-z0-9 -]", "");
            if (!Path.IsPathRooted(backupsPath))
            {
                backupsPath = Path.Combine(BaseDirectory, backupsPath);
            }
            backupsPath = Path.Combine(backupsPath, safeCompanyName);
            CreateIfNotExistsDir(backupsPath);
            return backupsPath;
        }
        public string GetPostgresBinPath()
        {
            var pgsqlPath = configuration.GetSection("Paths:Postgres").Value;
            if (!Path.IsPathRooted(pgsqlPath))
                return Path.Combine(BaseDirectory, pgsqlPath);
            else
                return pgsqlPath;
        }
        public (bool success, string content) ExecutePSQL(string psql_args, string fileName, string? companyId = default, bool pgDump = false, bool log = false)
        {
            void callback(string message)
            {
                if (string.IsNullOrEmpty(companyId))
                    logger.Log(LogLevel.Information, default, new ServerCoreEvent("system_backup_log")
                        .WithProperty("Data", JsonConvert.SerializeObject(new SystemBackupLog
                        {
                            Status = "restoring",
                            Name = fileName,
                            Log = message
                        })), null, ServerCoreEvent.Formatter);
                else
                    logger.Log(LogLevel.Information, default, new ServerCoreEvent("company_backup_log")
                        .WithProperty("CompanyId", companyId)
                        .WithProperty("Data", JsonConvert.SerializeObject(new CompanyBackupLog
                        {
                            CompanyId = companyId,
                            Status = "restoring",
                            Name = fileName,
                            Log = message
                        })), null, ServerCoreEvent.Formatter);
            }
            return pgsqlService.ExecutePSQL(psql_args, (sender, args) => {
                callback(args.Data ?? "");
            }, pgDump, log: log);
        }

        public async Task DeleteBackupAsync(string fileName, string? companyId = default)
        {

            string file = ResolveBackupFile(await GetBackupsPathAsync(companyId), fileName);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
        public async Task<FileStreamResult> DownloadBackupAsync(string fileName, string? companyId = default)
        {

            string targetFile = ResolveBackupFile(await GetBackupsPathAsync(companyId), fileName);

            // Create a FileStreamResult for your file
            FileStream fs = new FileStream(targetFile, FileMode.Open);
            FileInfo file = new FileInfo(targetFile);
            FileStreamResult output = new FileStreamResult(fs, "application/octet-stream")
            {
                FileDownloadName = (file.Name ?? "").Trim()
            };

            // Return the result
            return output;
        }
        public async Task<List<FileInfo>> FindBackupFilesAsync(string? companyId = default)
        {
            var path = await GetBackupsPathAsync(companyId);
            if (path != null && Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                var backups = files.Select((fe) => new FileInfo(fe)).ToList();
                backups.Sort(delegate (FileInfo first, FileInfo second)
                {
                    return (int)second.LastWriteTime.Subtract(first.LastWriteTime).TotalSeconds;
                });
                return backups;
            }
            else
            {
                return new List<FileInfo>();
            }
        }
        private static string ResolveBackupFile(string backupsPath, string fileName)
        {
            var basePath = Path.GetFullPath(backupsPath);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            var basePrefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(basePrefix, StringComparison.Ordinal))
            {
                throw new ArgumentException("The backup file must be located in the backups folder.", nameof(fileName));
            }
            return fullPath;
        }
        internal static void CreateIfNotExistsDir(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public async Task SetBackupHeaderAsync(string fileName, string? companyId = null)
        {
            var headers = new List<string>()
            {
                "-- <SOLMEREN_METADATA>",
                "-- DO NOT EDIT THESE LINES!!",
            };

            void addHeader(object data)
            {
                headers.Add($"-- {JsonConvert.SerializeObject(data)}");
            }
            var version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            var simplifiedVersionString = version != null ? $"{version.Major}.{version.Minor}.{version.Build}" : "";
            if (companyId == null)
            {
                var system_migrations = await this.context.Database.GetAppliedMigrationsAsync();
                var recentMigration = system_migrations.OrderByDescending((m) => m).First();

                addHeader(new SystemBackupMetadata()
                {
                    Version = simplifiedVersionString,
                    Migration = recentMigration
                });
            }
            else
            {
                var company_migrations = await this.dbFactory.CreateDbContextFromCompanyId(companyId).Database.GetAppliedMigrationsAsync();
                var recentMigration = company_migrations.OrderByDescending((m) => m).First();
                var company = await this.context.Companies.FirstOrDefaultAsync(c => c.Id == companyId);

                addHeader(new CompanyBackupMetadata()
                {
                    Version = simplifiedVersionString,
                    Migration = recentMigration,
                    CompanyName = company.Name
                });
            }
            headers.Add("-- </SOLMEREN_METADATA>");

            string tempfile = Path.GetTempFileName();
            using (var outputFile = new StreamWriter(tempfile))
            {
                using (var inputFile = new StreamReader(fileName))
                {
                    outputFile.WriteLine(string.Join(Environment.NewLine, headers));
                    while (!inputFile.EndOfStream)
                    {
                        outputFile.WriteLine(inputFile.ReadLine());
                    }
                }
            }

            File.Copy(tempfile, fileName, true);
            File.Delete(tempfile);
        }
    }
}
