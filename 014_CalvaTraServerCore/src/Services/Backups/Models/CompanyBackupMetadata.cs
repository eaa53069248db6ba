/*
 * Serialized as a JSON comment line into company backup headers: newest migration, version,
 * company name.
 */
using System;

namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class CompanyBackupMetadata
    {
        public string Migration { get; set; } = string.Empty;
        public string Version { get;  set; } = string.Empty;
        public string CompanyName { get; set; } = string.Empty;
    }
}
