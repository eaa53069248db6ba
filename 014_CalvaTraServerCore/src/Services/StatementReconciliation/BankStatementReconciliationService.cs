using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.Services.StatementReconciliation
{
    /// <summary>
    /// Holds a company database context; no operations are defined on it.
    /// </summary>
    public class BankStatementReconciliationService
    {
        private readonly CompanyDbContext context;

        public BankStatementReconciliationService(CompanyDbContext context)
        {
            this.context = context;
        }
    }
}
