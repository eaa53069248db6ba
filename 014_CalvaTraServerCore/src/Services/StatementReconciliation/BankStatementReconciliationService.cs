using System.Linq;
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.Services.StatementReconciliation
{
    /// <summary>
    /// Reads the ledger bank transactions of a company database as reconciliation transactions.
    /// </summary>
    public class BankStatementReconciliationService
    {
        private readonly CompanyDbContext context;

        public BankStatementReconciliationService(CompanyDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The ledger bank transactions in the shape of <see cref="LedgerTransaction(DataModels.Ledgers.LedgerBankTransaction)"/>,
        /// as a query (callers filter and sort it in SQL); with an id, only the transactions of that id.
        /// </summary>
        public IQueryable<LedgerTransaction> GetLedgerBankTransactions(decimal? id = null)
        {
            var transactions = context.LedgerBankTransactions.AsQueryable();
            if (id != null)
                transactions = transactions.Where(t => t.Id == id);
            return transactions.Select(transaction => new LedgerTransaction
            {
                BankGlAccountId = transaction.GlAccountId,
                BankStatementId = transaction.BankStatementId,
                ContactId = transaction.VendorId + transaction.EmployeeId,
                Credit = transaction.PaycheckAmount > 0 ? transaction.PaycheckAmount : transaction.Amount > 0 ? transaction.Amount : 0.00m,
                Date = transaction.Date,
                Debit = transaction.PaycheckAmount < 0 ? transaction.PaycheckAmount * -1 : transaction.Amount < 0 ? transaction.Amount * -1 : 0.00m,
                Id = transaction.Id,
                IsInternal = transaction.IsInternal,
                Ledger = transaction.Ledger,
                LedgerType = transaction.LedgerType,
                ReferenceNumber = transaction.ReferenceNumber,
                Returned = (System.DateTime?)transaction.BankStatement.Date
            });
        }
    }
}
