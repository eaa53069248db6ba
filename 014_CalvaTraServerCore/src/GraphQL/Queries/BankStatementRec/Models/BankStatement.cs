/*
 * Models one bank statement for reconciliation, holding its stated balances and totals plus the
 * ledger transactions matched to it. The derived totals are recomputed on every read by splitting
 * Transactions on IsInternal. Null Transactions yields zero, and a null Debit or Credit counts as
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Data.Repositories.Accounts;

namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models
{
    public class BankStatement
    {
        public long Id { get; set; }
        public long GlAccountId { get; set; }
        public GlAccountDTO GlAccount { get; set; }
        public DateTime Date { get; set; }
        public decimal StartBalance { get; set; }
        public decimal EndBalance { get; set; }
        public decimal Debits { get; set; }
        public decimal Credits { get; set; }
        public IEnumerable<LedgerTransaction> Transactions { get; set; }

        // Returns
        public decimal DebitsReturned => Transactions?.Where(t => !t.IsInternal).Sum(t => t.Debit ?? 0.00m) ?? 0.00m;
        public decimal CreditsReturned => Transactions?.Where(t => !t.IsInternal).Sum(t => t.Credit ?? 0.00m) ?? 0.00m;

        /// <summary>
        /// Internal entries are summed apart and left out of the differences below.
        /// </summary>
        public decimal DebitsInternal => Transactions?.Where(t => t.IsInternal).Sum(t => t.Debit ?? 0.00m) ?? 0.00m;
        public decimal CreditsInternal => Transactions?.Where(t => t.IsInternal).Sum(t => t.Credit ?? 0.00m) ?? 0.00m;

        /// <summary>
        /// Example: Debits 500.00 with external matched debits of 320.00 gives 180.00 still
        /// unmatched.
        /// </summary>
        public decimal DebitsDifference => Debits - DebitsReturned;
        public decimal CreditsDifference => Credits - CreditsReturned;
    }
}
