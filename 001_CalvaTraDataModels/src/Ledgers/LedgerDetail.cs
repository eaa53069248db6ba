/*
 * Holds one detail line of the table coded "h", whose Ledger header names this class as its detail
 * type. Positions run 20 through 39, directly after the header's 0 through 19.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Ledgers
{
    public class LedgerDetail
    {
        /// <summary>
        /// Id has the header's long type and, like LineNum, has no CramField, so neither takes a
        /// position.
        /// </summary>
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(20, ForeignTable = typeof(GlAccount))]
        public long GlAccountId { get; set; }
        /// <summary>
        /// A line keeps separate DebitAmount and CreditAmount decimals, both reading 0 when unset.
        /// EnteredAmount, Hours and Rate appear further down as independent decimals.
        /// </summary>
        [CramField(21)]
        public decimal DebitAmount { get; set; }
        [CramField(22)]
        public decimal CreditAmount { get; set; }
        [CramField(23)]
        public string Taxable { get; set; }
        [CramField(24)]
        public string Description { get; set; }
        [CramField(25)]
        public string ReturnCode { get; set; }
        [CramField(26)]
        public string DepartmentId { get; set; }
        [CramField(27, ForeignTable = typeof(Vendor))]
        public string VendorId { get; set; }
        [CramField(28)]
        public string JobId { get; set; }
        [CramField(29)]
        public long BillId { get; set; }
        [CramField(30)]
        public string SerialNumberId { get; set; }
        [CramField(31)]
        public string PayrollCategoryId { get; set; }
        [CramField(32)]
        public string AchInfo { get; set; }
        [CramField(33)]
        public decimal EnteredAmount { get; set; }
        [CramField(34)]
        public decimal Hours { get; set; }
        [CramField(35)]
        public decimal Rate { get; set; }
        [CramField(36)]
        public string Tags { get; set; }
        /// <summary>
        /// Spare0 through Spare2 fill positions 37 to 39 as plain strings.
        /// </summary>
        [CramField(37)]
        public string Spare0 { get; set; }
        [CramField(38)]
        public string Spare1 { get; set; }
        [CramField(39)]
        public string Spare2 { get; set; }
    }
}
