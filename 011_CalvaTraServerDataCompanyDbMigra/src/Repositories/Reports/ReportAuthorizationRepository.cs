/*
 * Gives report authorization rules the shared repository behaviour. The only change is the name of
 * the flag for reading rows that are normally hidden.
 */
using System.Linq;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.Repositories.Reports
{
    /// <summary>The rules that allow users and user groups to run reports.</summary>
    public class ReportAuthorizationRepository : Repository<ReportAuthorizationRule, CompanyDbContext>
    {
        public ReportAuthorizationRepository(CompanyDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Hides the base Get rather than overriding it. The flag passes straight through as
        /// includeDeleted, so "excluded" rules are the soft-deleted ones.
        /// </summary>
        public new IQueryable<ReportAuthorizationRule> Get(bool showExcluded = false)
        {
            return base.Get(showExcluded);
        }
    }
}
