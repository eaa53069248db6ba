/*
 * Defines a quoted price record under table key "Q". It holds a nullable StartDate and EndDate, a
 * Decimal QuotedQuantity and Decimal Custom1, and string fields for discount, tax, notes and unit.
 * Its posted counterpart uses key "!Q".
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("Q")]
    public class QuotedPrice
    {
        [CramField(0)]
        public String Id { get; set; } = null!;

        [CramField(1)]
        public DateTime? StartDate { get; set; }

        [CramField(2)]
        public DateTime? EndDate { get; set; }

        [CramField(3)]
        public Decimal QuotedQuantity { get; set; }

        /// <summary>
        /// Custom1 is Decimal, while Custom2 through Custom4 at indexes 9 to 11 are strings.
        /// </summary>
        [CramField(4)]
        public Decimal Custom1 { get; set; }

        [CramField(5)]
        public String Discount { get; set; } = null!;

        [CramField(6)]
        public String DiscountLevel { get; set; } = null!;

        [CramField(7)]
        public String Taxable { get; set; } = null!;

        /// <summary>
        /// Held as a string rather than a bool, so it follows the text-flag style of Discount and
        /// Taxable.
        /// </summary>
        [CramField(8)]
        public String DiscountOutsideDateRange { get; set; } = null!;

        [CramField(9)]
        public String Custom2 { get; set; } = null!;

        [CramField(10)]
        public String Custom3 { get; set; } = null!;

        [CramField(11)]
        public String Custom4 { get; set; } = null!;

        [CramField(12)]
        public String Note { get; set; } = null!;

        /// <summary>
        /// This is the last index, 13, and like the other strings it starts null through null!.
        /// </summary>
        [CramField(13)]
        public String CustomerPreferredUnit { get; set; } = null!;
    }
}
