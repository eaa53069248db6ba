/*
 * Header metadata for system backups: newest applied migration and entry-assembly version.
 */
using System;

namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class SystemBackupMetadata
    {
        public string Migration { get; set; }
        public string Version { get; set; }
    }
}
