/*
 * Lists and stores one company's database backup files on top of BaseBackupsService.
 * FindBackupFilesAsync turns the base class's file list into CompanyBackup records, and
 * CreateBackupFromStreamAsync writes an uploaded stream to a file in the backups folder. Every
 * record built here gets the status "ready", and its size and time are read from the file itself.
 */
using CalvaTra.Events;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services.Backups.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// The backups of one company's database: in a folder named after the company under
    /// "Paths:Backups" (or, for uploads of a company still to be made, a named folder).
    /// </summary>
    public class CompanyBackupsService : Services.Backups.BaseBackupsService
    {
        public CompanyBackupsService(IConfiguration config, ApplicationDbContext context, ILogger<Services.Backups.BaseBackupsService> logger, PsqlService pgsqlService, CompanyDbFactory factory) : base(context, config, logger, pgsqlService, factory)
        {
        }

        /// <summary>
        /// The company's backups, or (system) those of the system backups folder.
        /// </summary>
        public async Task<List<CompanyBackup>> FindBackupFilesAsync(string companyId, bool system)
        {
            // With system set, null is passed instead of the company id, so the base lookup picks
            // a folder by that null; each record still carries the given companyId.
            List<FileInfo> fileInfos = await FindBackupFilesAsync(system ? null : companyId);
            return fileInfos.Select(fe => new CompanyBackup
            {
                CompanyId = companyId,
                Name = fe.Name,
                Created = fe.CreationTime,
                Size = fe.Length,
                Status = "ready"
            }).ToList();
        }

        public async Task<CompanyBackup> CreateBackupFromStreamAsync(Stream stream, string fileName, string companyId, string folderName)
        {
            // Both paths are made absolute before the prefix test below, so relative parts such as
            // ".." are resolved first.
            string backupsPath = Path.GetFullPath(await GetBackupsPathAsync(companyId, folderName));
            string path = Path.GetFullPath(Path.Combine(backupsPath, fileName ?? string.Empty));
            // The separator is appended so a sibling folder with a longer name cannot pass. With a
            // folder of /b/acme, "../x" resolves to /b/x and "../acme2/x" to /b/acme2/x, and both
            // fail. A null or empty name resolves to the folder itself, which also fails.
            if (!path.StartsWith(backupsPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new ArgumentException("The backup file name must refer to a file inside the backups folder.", nameof(fileName));

            // File.Create overwrites any existing file of the same name; the stream is copied from
            // its current position to its end.
            using (Stream outStream = File.Create(path))
            {
                await stream.CopyToAsync(outStream);
            }

            // Created is the server's local time at upload, not the file's creation time as in
            // FindBackupFilesAsync.
            var backup = new CompanyBackup
            {
                CompanyId = companyId,
                Created = DateTime.Now,
                Name = Path.GetFileName(path),
                Size = new FileInfo(path).Length,
                Status = "ready"
            };
            // Only backups tied to a company are logged, and the record is serialized as the
            // event's Data property.
            if (companyId != null)
                logger.Log(LogLevel.Information, default(EventId), new ServerCoreEvent("company_backup_created")
                    .WithProperty("CompanyId", companyId)
                    .WithProperty("Data", JsonConvert.SerializeObject(backup)), null, ServerCoreEvent.Formatter);
            return backup;
        }
    }
}
