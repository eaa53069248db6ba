/*
 * Defines shipping charge tables under key ":". The header at indexes 0 to 4 holds the
 * description, the calculation routine name and a letter rate. ShippingChargesDetail rows continue
 * the numbering at 5 to 7, each holding a Weight and a Charge.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable(":", Detail = typeof(ShippingChargesDetail))]
    public class ShippingCharges
    {
        [CramField(0)]
        public String Id { get; set; } = null!;

        [CramField(1)]
        public String Description { get; set; } = null!;

        [CramField(2)]
        public String TrackNumber { get; set; } = null!;

        [CramField(3)]
        public String CalculationRoutine { get; set; } = null!;

        [CramField(4)]
        public Decimal LetterRate { get; set; }
    }

    /// <summary>
    /// Linked only through the Detail setting on ShippingCharges. Id and LineNum are untagged.
    /// </summary>
    public class ShippingChargesDetail
    {
        public String? Id { get; set; }

        public Int64 LineNum { get; set; }

        /// <summary>
        /// Index 5 comes right after the header's LetterRate at 4.
        /// </summary>
        [CramField(5)]
        public Decimal Weight { get; set; }

        [CramField(6)]
        public Decimal Charge { get; set; }

        /// <summary>
        /// Field7 is named after its index, 7.
        /// </summary>
        [CramField(7)]
        public String Field7 { get; set; } = null!;
    }
}
