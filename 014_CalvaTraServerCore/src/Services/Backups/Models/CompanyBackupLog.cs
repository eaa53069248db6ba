/*
 * One log line from a company backup run, serialized as JSON into "company_backup_log" events.
 */
namespace CalvaTra.Server.Core.Services.Backups.Models
{
    public class CompanyBackupLog
    {
        public string Log { get; set; }
        public string Name { get; set; } = string.Empty;
        public string CompanyId { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }
}
