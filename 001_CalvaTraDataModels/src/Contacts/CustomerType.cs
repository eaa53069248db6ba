/*
 * Each CramField number gives the column's place in the customer type record, running from 0 for
 * Id through 12 for Spare1 with none skipped, so the numbers, not the order of the properties, tie
 * each value to its column.
 */
namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// A customer type (table customer_type), in the column order of that table.
    /// </summary>
    [CramTable]
    public class CustomerType
    {
        [CramField(0)]
        public string Id { get; set; }

        [CramField(1)]
        public string Description { get; set; }

        [CramField(2)]
        public string PrivilegeCodes { get; set; }

        [CramField(3)]
        public long GlAdder { get; set; }

        [CramField(4)]
        public long DefaultSaleGlAccountId { get; set; }

        /// <summary>
        /// Spare0 holds a decimal and Spare1 a string; a new or changed property needs its own
        /// unused field number and the type of its column.
        /// </summary>
        [CramField(5)]
        public decimal Spare0 { get; set; }

        [CramField(6)]
        public string DefaultTerms { get; set; }

        [CramField(7)]
        public long ArDiscountGlAccountId { get; set; }

        [CramField(8)]
        public string HoldBackOrderAmount { get; set; }

        [CramField(9)]
        public long ArPrepaymentGlAccountId { get; set; }

        [CramField(10)]
        public string SpecialDiscountLevel { get; set; }

        [CramField(11)]
        public string DealerCustomerId { get; set; }

        [CramField(12)]
        public string Spare1 { get; set; }
    }
}
