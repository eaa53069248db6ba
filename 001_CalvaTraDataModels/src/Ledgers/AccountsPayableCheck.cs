/*
 * Maps one record of the table coded "l" to twelve properties whose CramField attributes set
 * positions 0 through 11 explicitly. Date is nullable, so a missing date stays null, while Amount,
 * Cost and Quantity are plain decimals that read 0 when unset.
 */
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("l")]
    public class AccountsPayableCheck
    {
        [CramField(0)]
        public string Id { get; set; }
        [CramField(1)]
        public string CheckId { get; set; }
        [CramField(2)]
        public DateTime? Date { get; set; }
        [CramField(3)]
        public decimal Amount { get; set; }
        /// <summary>
        /// Table0Id with Record0Id and Table1Id with Record1Id form two table-and-record pairs, all
        /// held as strings.
        /// </summary>
        [CramField(4)]
        public string Table0Id { get; set; }
        [CramField(5)]
        public string Record0Id { get; set; }
        [CramField(6)]
        public string Table1Id { get; set; }
        [CramField(7)]
        public string Record1Id { get; set; }
        [CramField(8)]
        public string Remark { get; set; }
        [CramField(9)]
        public decimal Cost { get; set; }
        [CramField(10)]
        public decimal Quantity { get; set; }
        [CramField(11)]
        public string PrintedCheckId0 { get; set; }
    }
}
