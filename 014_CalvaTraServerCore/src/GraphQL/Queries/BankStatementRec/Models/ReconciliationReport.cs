/*
 * Holds the result of reconciling one bank statement. It carries the statement's own figures,
 * nullable totals for returned, future-returned, outstanding and internal transactions, the
 * compared balances and their difference, and the transactions behind those groups. Every member
 * is a plain settable value with no logic, so the code that builds the report must keep the totals
 * and lists consistent.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models
{
    public class ReconciliationReport
    {
        public long StatementId { get; set; }
        public long BankGlAccountId { get; set; }
        public DateTime StatementDate { get; set; }
        public decimal StartBalance { get; set; }
        public decimal EndBalance { get; set; }
        public decimal Debits { get; set; }
        public decimal Credits { get; set; }

        public decimal? DebitsReturned { get; set; }
        public decimal? CreditsReturned { get; set; }

        public decimal? DebitsReturnedFuture { get; set; }
        public decimal? CreditsReturnedFuture { get; set; }

        public decimal? DebitsOutstanding { get; set; }
        public decimal? CreditsOutstanding { get; set; }

        public decimal? DebitsInternal { get; set; }
        public decimal? CreditsInternal { get; set; }

        public decimal AdjustedBankBalance { get; set; }
        public decimal ComputerBalance { get; set; }
        public decimal Difference { get; set; }

        /// <summary>
        /// The lists start empty rather than null, so callers can add to or enumerate them without
        /// null checks.
        /// </summary>
        public List<LedgerTransaction> OutstandingTransactions { get; set; } = new List<LedgerTransaction>();
        public List<LedgerTransaction> FutureReturnedTransactions { get; set; } = new List<LedgerTransaction>();
        public List<LedgerTransaction> InternalTransactions { get; set; } = new List<LedgerTransaction>();
    }
}
