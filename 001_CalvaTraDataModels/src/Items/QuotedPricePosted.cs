/*
 * Holds posted sales figures for a quoted price under table key "!Q", which is QuotedPrice's key
 * "Q" with a "!" prefix. Id is nullable and untagged. Indexes 1 to 12 hold Decimal quantity,
 * order, sales and cost totals, 13 to 15 are Decimal spares, and 16 and 17 are string Ptr fields.
 * TotalSold comes last at 18.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("!Q")]
    public class QuotedPricePosted
    {
        public String? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Quantity, order, sales and cost totals each come as a month-to-date value followed by
        /// two prior values, in that order, at indexes 1 to 12.
        /// </summary>
        [CramField(1)]
        public Decimal MtdQuantitySold { get; set; }

        [CramField(2)]
        public Decimal PriorQuantitySold { get; set; }

        [CramField(3)]
        public Decimal PriorYtdQuantitySold { get; set; }

        [CramField(4)]
        public Decimal MtdOrderQuantity { get; set; }

        [CramField(5)]
        public Decimal PriorRmOrderQuantity { get; set; }

        [CramField(6)]
        public Decimal PriorYdOrderQuantity { get; set; }

        [CramField(7)]
        public Decimal MtdSales { get; set; }

        [CramField(8)]
        public Decimal PriorRmSales { get; set; }

        [CramField(9)]
        public Decimal PriorYdSales { get; set; }

        [CramField(10)]
        public Decimal MtdCost { get; set; }

        [CramField(11)]
        public Decimal PriorMCost { get; set; }

        [CramField(12)]
        public Decimal PriorYmCost { get; set; }

        [CramField(13)]
        public Decimal Spare0 { get; set; }

        [CramField(14)]
        public Decimal Spare1 { get; set; }

        [CramField(15)]
        public Decimal Spare2 { get; set; }

        /// <summary>
        /// InvoicePtr and OrderPtr start null through null!, unlike the Decimal fields around them,
        /// which start at 0.
        /// </summary>
        [CramField(16)]
        public String InvoicePtr { get; set; } = null!;

        [CramField(17)]
        public String OrderPtr { get; set; } = null!;

        /// <summary>
        /// TotalSold is stored at index 18, after the Ptr fields. Nothing in this class computes it
        /// from the other quantities.
        /// </summary>
        [CramField(18)]
        public Decimal TotalSold { get; set; }
    }
}
