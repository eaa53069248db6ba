/*
 * Holds posted activity for a serial number under table key "!<". Id is nullable and untagged. The
 * record has Decimal quantities and amounts, string Ptr fields at indexes 4 to 9, a nullable
 * SaleDate and an Int64 GlAccountId.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("!<")]
    public class SerialNumberPosted
    {
        public String? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// QuantityOnHand, SellQuantity and RebateQuantity are Decimal, so fractional quantities
        /// can be stored.
        /// </summary>
        [CramField(1)]
        public Decimal QuantityOnHand { get; set; }

        [CramField(2)]
        public Decimal SellQuantity { get; set; }

        [CramField(3)]
        public Decimal RebateQuantity { get; set; }

        /// <summary>
        /// The six Ptr strings at indexes 4 to 9 start null through null!. They hold text
        /// references, not typed links.
        /// </summary>
        [CramField(4)]
        public String InvoicePtr { get; set; } = null!;

        [CramField(5)]
        public String BillPtr { get; set; } = null!;

        [CramField(6)]
        public String MaterialPtr { get; set; } = null!;

        [CramField(7)]
        public String ServiceInvoicePtr { get; set; } = null!;

        [CramField(8)]
        public String OrderPtr { get; set; } = null!;

        [CramField(9)]
        public String PoPtr { get; set; } = null!;

        /// <summary>
        /// Buy, pay, sell, service and setup amounts take indexes 10 to 15, with PriorBuy and
        /// PriorSell following at 16 and 17.
        /// </summary>
        [CramField(10)]
        public Decimal BuyAmount { get; set; }

        [CramField(11)]
        public Decimal ApPayAmount { get; set; }

        [CramField(12)]
        public Decimal SellAmount { get; set; }

        [CramField(13)]
        public Decimal ArPayAmount { get; set; }

        [CramField(14)]
        public Decimal ServiceAmount { get; set; }

        [CramField(15)]
        public Decimal SetupAmount { get; set; }

        [CramField(16)]
        public Decimal PriorBuy { get; set; }

        [CramField(17)]
        public Decimal PriorSell { get; set; }

        [CramField(18)]
        public Decimal CustomerOrder { get; set; }

        [CramField(19)]
        public Decimal VendorOrder { get; set; }

        [CramField(20)]
        public DateTime? SaleDate { get; set; }

        [CramField(21)]
        public Decimal FreightAdjustment { get; set; }

        /// <summary>
        /// Int64 like Item.SaleGlAccountId, but it has no ForeignTable setting, so it is not
        /// declared as a GlAccount key here.
        /// </summary>
        [CramField(22)]
        public Int64 GlAccountId { get; set; }

        /// <summary>
        /// Its name matches its index, 23.
        /// </summary>
        [CramField(23)]
        public Decimal Custom23 { get; set; }
    }
}
