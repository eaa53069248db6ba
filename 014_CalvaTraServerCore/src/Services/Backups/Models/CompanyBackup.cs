/*
 * Describes one company backup: file name, owning company, status, size and creation time.
 */
using System;

namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class CompanyBackup
    {
        public string Name { get; set; } = string.Empty;
        public string CompanyId { get; set; }
        public string Status { get; set; }  = string.Empty;
        public long Size { get; set; }
        public DateTime Created { get; set; }
    }
}
