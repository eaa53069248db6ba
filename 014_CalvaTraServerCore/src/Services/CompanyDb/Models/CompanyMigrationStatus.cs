/*
 * Carries one company's migration result: company id, status, migration id and log text.
 */
using CalvaTra.Server.Core.Data.Models.Companies;

namespace CalvaTra.Server.Core.Services.CompanyDb.Models
{
    public class CompanyMigrationStatus
    {
        public string CompanyId { get; set; }
        public MigrationStatus Status { get; set; }
        public string MigrationId { get; set; }

        public string Log { get; set; }
    }
}
