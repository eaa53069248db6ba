/*
 * Holds one purchase-order line with positions 40 through 59, starting at 40 rather than 0. Id and
 * LineNum carry no position.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using System;

namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrderDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(40, ForeignTable = typeof(Item))]
        public string ItemId { get; set; }
        /// <summary>
        /// Quantity, Price and Amount are three independent decimals, and nothing here keeps Amount
        /// in step with the other two.
        /// </summary>
        [CramField(41)]
        public decimal Quantity { get; set; }
        [CramField(42)]
        public decimal Price { get; set; }
        [CramField(43)]
        public decimal Amount { get; set; }
        [CramField(44, ForeignTable = typeof(GlAccount))]
        public long GlAccountId { get; set; }
        [CramField(45)]
        public decimal QuantityPerCase { get; set; }
        [CramField(46)]
        public string PriceUpdateId { get; set; }
        [CramField(47, ForeignTable = typeof(JobClass))]
        public string JobClassId { get; set; }
        [CramField(48)]
        public string SerialNumbers { get; set; }
        [CramField(49)]
        public decimal FreightAmount { get; set; }
        [CramField(50)]
        public string ReceiveFlag { get; set; }
        /// <summary>
        /// QuantityReceived is kept apart from Quantity, with ReceiveFlag as a string, so a line
        /// can record an ordered quantity and a received quantity that differ.
        /// </summary>
        [CramField(51)]
        public decimal QuantityReceived { get; set; }
        [CramField(52)]
        public string Description { get; set; }
        [CramField(53)]
        public long QuantityOfLabels { get; set; }
        [CramField(54)]
        public string Message { get; set; }
        [CramField(55)]
        public string VendorItemId { get; set; }
        [CramField(56)]
        public string Unit { get; set; }
        /// <summary>
        /// LineShipDate is the only nullable date or number here. QuantityOfLabels is a long, while
        /// the other quantities are decimals.
        /// </summary>
        [CramField(57)]
        public DateTime? LineShipDate { get; set; }
        [CramField(58)]
        public decimal WeightEach { get; set; }
        [CramField(59)]
        public string LocationDetail { get; set; }

    }
}
