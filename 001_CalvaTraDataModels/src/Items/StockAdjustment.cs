/*
 * Defines stock adjustments under key "=". The header has an Int64 Id, a date, a remark and a
 * total at indexes 0 to 4. StockAdjustmentDetail rows continue at 5 to 9, each naming an Item and
 * holding a prior, a counted and a variance quantity.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("=", Detail = typeof(StockAdjustmentDetail))]
    public class StockAdjustment
    {
        /// <summary>
        /// Int64 here, unlike the string Ids used by the other tables in this folder.
        /// </summary>
        [CramField(0)]
        public Int64 Id { get; set; }

        [CramField(1)]
        public DateTime? Date { get; set; }

        [CramField(2)]
        public String ItemLoadOption { get; set; } = null!;

        [CramField(3)]
        public Decimal TotalCount { get; set; }

        [CramField(4)]
        public String Remark { get; set; } = null!;
    }

    public class StockAdjustmentDetail
    {
        /// <summary>
        /// Matches the header's Int64 Id type; LineNum tells apart the rows of one adjustment.
        /// </summary>
        public Int64 Id { get; set; }

        public Int64 LineNum { get; set; }

        /// <summary>
        /// Foreign key to Item, starting null through null!.
        /// </summary>
        [CramField(5, ForeignTable = typeof(Item))]
        public String ItemId { get; set; } = null!;

        [CramField(6)]
        public Decimal PriorQuantity { get; set; }

        [CramField(7)]
        public Decimal CountedQuantity { get; set; }

        /// <summary>
        /// Variance is stored as its own field; this class does not derive it from PriorQuantity
        /// and CountedQuantity.
        /// </summary>
        [CramField(8)]
        public Decimal Variance { get; set; }

        [CramField(9)]
        public String Field9 { get; set; } = null!;
    }
}
