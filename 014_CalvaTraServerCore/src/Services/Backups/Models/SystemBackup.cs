/*
 * Describes one system-wide backup by file name, status, size and creation time.
 */
using System;

namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class SystemBackup
    {
        public string Name { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public long Size { get; set; }
        public DateTime Created { get; set; }
    }
}
