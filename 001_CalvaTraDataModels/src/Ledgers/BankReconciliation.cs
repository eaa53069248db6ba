/*
 * Holds one record of the table coded "(" with fourteen positioned fields, 0 through 13. The
 * balances and totals are nullable decimals, so a figure that was never set stays null rather than
 * reading as zero.
 */
namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("(")]
    public class BankReconciliation
    {
        [CramField(0)]
        public string Id { get; set; }
        [CramField(1)]
        public decimal? PriorBalance { get; set; }
        [CramField(2)]
        public decimal? NewBalance { get; set; }
        [CramField(3)]
        public decimal? BankStatementDebits { get; set; }
        [CramField(4)]
        public decimal? BankStatementCredits { get; set; }
        /// <summary>
        /// The two transaction ids are plain longs that read 0 when unset. Each is paired by name
        /// with a ledger id string: position 8 goes with this field and position 13 with
        /// FirstTransactionId.
        /// </summary>
        [CramField(5)]
        public long FirstOutstandingTransactionId { get; set; }
        [CramField(6)]
        public System.DateTime? StatementDate { get; set; }
        [CramField(7)]
        public decimal? CalculatedBalance { get; set; }
        [CramField(8)]
        public string FirstOutstandingTransactionLedgerId { get; set; }
        [CramField(9)]
        public decimal? TransactionDebits { get; set; }
        [CramField(10)]
        public decimal? TransactionCredits { get; set; }
        [CramField(11)]
        public decimal? Transfers { get; set; }
        [CramField(12)]
        public long FirstTransactionId { get; set; }
        [CramField(13)]
        public string FirstTransactionLedgerId { get; set; }
    }
}
