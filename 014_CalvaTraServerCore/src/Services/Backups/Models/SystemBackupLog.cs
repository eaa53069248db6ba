/*
 * One log line from a system backup run, sent in "system_backup_log" events.
 */
namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class SystemBackupLog
    {
        public string? Log { get;set; }
        public string Name { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }
}
