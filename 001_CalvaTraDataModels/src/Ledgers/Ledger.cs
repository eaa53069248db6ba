/*
 * Maps the header of the table coded "h", whose CramTable attribute names LedgerDetail as its
 * detail type. The header takes positions 0 through 19 and LedgerDetail continues from 20, so the
 * two classes share one numbering.
 */
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("h", Detail = typeof(LedgerDetail))]
    public class Ledger
    {
        [CramField(0)]
        public long Id { get; set; }
        [CramField(1)]
        public string VersionNumber { get; set; }
        [CramField(2)]
        public DateTime? Date { get; set; }
        [CramField(3)]
        public string TransactionType { get; set; }
        [CramField(4)]
        public string CheckNumber { get; set; }
        [CramField(5)]
        public string PrintingReady { get; set; }
        [CramField(6)]
        public string AccrualOrCash { get; set; }
        [CramField(7)]
        public DateTime? StartDate { get; set; }
        [CramField(8)]
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// DepositId and PaycheckId are longs, so an absent link reads as 0 rather than null.
        /// </summary>
        [CramField(9)]
        public long DepositId { get; set; }
        [CramField(10)]
        public string FormattedCheckNumber { get; set; }
        [CramField(11)]
        public long PaycheckId { get; set; }
        /// <summary>
        /// Field12 through Field18 occupy positions 12 to 18. Each position is written in its
        /// attribute rather than taken from declaration order, so moving a property in the source
        /// does not change its number.
        /// </summary>
        [CramField(12)]
        public string Field12 { get; set; }
        [CramField(13)]
        public string Field13 { get; set; }
        [CramField(14)]
        public string Field14 { get; set; }
        [CramField(15)]
        public string Field15 { get; set; }
        [CramField(16)]
        public string Field16 { get; set; }
        [CramField(17)]
        public string Field17 { get; set; }
        [CramField(18)]
        public string Field18 { get; set; }
        [CramField(19)]
        public string OriginalBankAccountIdForCheck { get; set; }
    }
}
