/*
 * A flat result row with one property per returned column. Columns that can be NULL map to
 * nullable decimals. A NULL in any column mapped to a non-nullable property, such as StartBalance,
 * Date or IsOutstanding, cannot be read into that row.
 */
using System;

namespace CalvaTra.Server.Data.GraphQL.DTOs
{
    /// <summary>A row of the database function bank_statement_outstanding_transactions (statement totals repeated on every row).</summary>
    public class OutstandingTransactionReportItem
    {
        /// <summary>
        /// Per the summary, the statement fields repeat on every row. To get one set of totals,
        /// take them from any single row rather than summing over the rows.
        /// </summary>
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
        public string LedgerType { get; set; }
        public int Ledger { get; set; }
        public decimal Id { get; set; }
        public string ReferenceNumber { get; set; }
        public DateTime Date { get; set; }
        public string ContactId { get; set; }
        public string ContactName { get; set; }
        /// <summary>
        /// Both are nullable, so a row can leave either or both empty. Treat null as absent, not as
        /// zero, when adding.
        /// </summary>
        public decimal? Debit { get; set; }
        public decimal? Credit { get; set; }
        public bool IsInternal { get; set; }
        public bool IsOutstanding { get; set; }
        public bool IsReturnedFuture { get; set; }
    }
}
