/*
 * Maps a transaction header under code "e", with LedgerETransactionDetail as its detail type. The
 * header fills positions 0 to 5, and the detail numbering picks up at 6 through 8.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Jobs;
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("e", Detail = typeof(LedgerETransactionDetail))]
    public class LedgerETransaction
    {
        [CramField(0)]
        public long Id { get; set; }
        [CramField(1)]
        public string ApBillPtrs { get; set; }
        [CramField(2)]
        public DateTime? Date { get; set; }
        [CramField(3)]
        public string DiscountAndMonthReturned { get; set; }
        [CramField(4, ForeignTable = typeof(Vendor))]
        public string VendorId { get; set; }
        [CramField(5)]
        public decimal TotalAmount { get; set; }
    }

    /// <summary>
    /// Id uses the header's long type. Id and LineNum carry no position; the positioned fields are
    /// AccountId, Amount and Remark.
    /// </summary>
    public class LedgerETransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(6, ForeignTable = typeof(GlAccount))]
        public long AccountId { get; set; }
        [CramField(7)]
        public decimal Amount { get; set; }
        [CramField(8, ForeignTable = typeof(JobClass))]
        public string Remark { get; set; }
    }
}
