/*
 * Holds posted figures for an item under table key "!I", which is Item's key "I" with a "!"
 * prefix. Every posted class in this folder pairs with its base key the same way. Id is nullable
 * and carries no CramField, and every other property has an index from 0 to 50. The values are
 * mostly Decimal month-to-date and prior totals. After them comes a run of string properties whose
 * names end in Ptr, then a block of Int64 spare fields.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("!I")]
    public class ItemPosted
    {
        /// <summary>
        /// No CramField and no ForeignTable, so nothing in this class ties the value to an Item
        /// row.
        /// </summary>
        public String? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        [CramField(1)]
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// Although named as a spare, this one is DateTime?, while Spare1 is a string and Spare3
        /// through Spare8 are Int64.
        /// </summary>
        [CramField(2)]
        public DateTime? Spare0 { get; set; }

        /// <summary>
        /// Decimal totals start at 0, so a newly built record reads as zero sales rather than as
        /// missing data.
        /// </summary>
        [CramField(3)]
        public Decimal MtdSales { get; set; }

        [CramField(4)]
        public Decimal PriorSales { get; set; }

        [CramField(5)]
        public Decimal MtdSellCost { get; set; }

        [CramField(6)]
        public Decimal MtdBought { get; set; }

        [CramField(7)]
        public Decimal PriorBought { get; set; }

        [CramField(8)]
        public Decimal InventoryValue { get; set; }

        [CramField(9)]
        public Decimal InventoryValuePosted { get; set; }      // unused by Sells

        [CramField(10)]
        public Decimal ReceivedQuantity { get; set; }

        [CramField(11)]
        public Decimal OnJobQuantity { get; set; }

        [CramField(12)]
        public Decimal MtdBoughtQuantity { get; set; }

        [CramField(13)]
        public Decimal PriorBoughtQuantity { get; set; }

        [CramField(14)]
        public Decimal MtdSoldQuantity { get; set; }

        [CramField(15)]
        public Decimal PriorSoldQuantity { get; set; }

        [CramField(16)]
        public Decimal OneYearAgo { get; set; }

        [CramField(17)]
        public Decimal TwoYearsAgo { get; set; }

        [CramField(18)]
        public Decimal StockQuantity { get; set; }

        [CramField(19)]
        public Decimal CustOrderQuantity { get; set; }         // non-stocking regular orders

        [CramField(20)]
        public Decimal VendorOrderQuantity { get; set; }       // non-stocking non-special orders

        [CramField(21)]
        public Decimal SampleMtd { get; set; }

        [CramField(22)]
        public Decimal SampleYtd { get; set; }

        [CramField(23)]
        public Decimal Sample1YrAgo { get; set; }

        [CramField(24)]
        public Decimal Sample2YrAgo { get; set; }

        [CramField(25)]
        public Decimal VendorStockOrderQuantity { get; set; }  // stocking special and regular orders

        [CramField(26)]
        public Decimal MaterialOrder { get; set; }

        [CramField(27)]
        public Decimal FutureCustOrderQuantity { get; set; }   // stocking special orders

        [CramField(28)]
        public Decimal ShippedQuantity { get; set; }

        /// <summary>
        /// Indexes 29 to 42 are strings set to null through null!. Even though they are declared
        /// non-nullable, calling a string method on one before it is loaded throws
        /// NullReferenceException.
        /// </summary>
        [CramField(29)]
        public String Spare1 { get; set; } = null!;

        [CramField(30)]
        public String Spare2Ptr { get; set; } = null!;

        [CramField(31)]
        public String ReceivedPurchaseOrderPtr { get; set; } = null!;

        [CramField(32)]
        public String MaterialsBilledTmPtr { get; set; } = null!;

        [CramField(33)]
        public String MaterialsBilledContPtr { get; set; } = null!;

        [CramField(34)]
        public String ArInvoiceRPtr { get; set; } = null!;

        [CramField(35)]
        public String ArOrderOPtr { get; set; } = null!;

        [CramField(36)]
        public String InventoryTransferPtr { get; set; } = null!;

        [CramField(37)]
        public String OpenPurchaseOrderPtr { get; set; } = null!;

        [CramField(38)]
        public String ApInvoiceBPtr { get; set; } = null!;

        [CramField(39)]
        public String TimeCardTPtr { get; set; } = null!;

        [CramField(40)]
        public String MaterialsUnbilledPtr { get; set; } = null!;

        [CramField(41)]
        public String EstimatePtr { get; set; } = null!;

        [CramField(42)]
        public String AdjustmentPtr { get; set; } = null!;

        /// <summary>
        /// Nullable, so an unknown addition date stays null.
        /// </summary>
        [CramField(43)]
        public DateTime? AdditionDate { get; set; }

        /// <summary>
        /// Spare3 through Spare8 take indexes 44 to 49, and each is Int64 defaulting to 0.
        /// </summary>
        [CramField(44)]
        public Int64 Spare3 { get; set; }

        [CramField(45)]
        public Int64 Spare4 { get; set; }

        [CramField(46)]
        public Int64 Spare5 { get; set; }

        [CramField(47)]
        public Int64 Spare6 { get; set; }

        [CramField(48)]
        public Int64 Spare7 { get; set; }

        [CramField(49)]
        public Int64 Spare8 { get; set; }

        /// <summary>
        /// UsedStockQuantity comes after the spare block at index 50, so the next free index is 51.
        /// </summary>
        [CramField(50)]
        public Decimal UsedStockQuantity { get; set; }
    }
}
