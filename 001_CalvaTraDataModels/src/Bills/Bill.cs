/*
 * Bill header and line models whose stored properties carry numbered CramField indices. Bill takes
 * indices 0–19 and names BillDetail as its Detail type, and BillDetail's line fields continue the
 * same sequence at 20–31, so header and lines share one index run with no gaps or repeats.
 * ForeignTable marks which model an id or code refers to. BillModified and BillPosted are separate
 * tables whose indices restart at 0.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.FormTemplates.JsonModels;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.PurchaseOrders;
using System;
using System.Collections.Generic;

namespace CalvaTra.DataModels.Bills
{
    [CramTable("B", Detail = typeof(BillDetail))]
    public class Bill
    {
        [CramField(0)]
        public long Id { get; set; }
        [CramField(1, ForeignTable = typeof(Vendor))]
        public string VendorId { get; set; }
        [CramField(2)]
        public DateTime? Date { get; set; }
        [CramField(3)]
        public string VendorInvoiceId { get; set; }
        [CramField(4)]
        public string Terms { get; set; }
        [CramField(5)]
        public DateTime? NetDueDate { get; set; }
        [CramField(6)]
        public DateTime? DiscountDate { get; set; }
        [CramField(7)]
        public decimal DiscountAmount { get; set; }
        [CramField(8, ForeignTable = typeof(Job))]
        public string JobId { get; set; }
        [CramField(9)]
        public string PayCode { get; set; }
        [CramField(10)]
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// PoId and InvoiceId are non-nullable longs, so an unset value reads 0 rather than null,
        /// unlike the nullable dates around them.
        /// </summary>
        [CramField(11, ForeignTable = typeof(PurchaseOrder))]
        public long PoId { get; set; }
        [CramField(12)]
        public string ReceiveNumber { get; set; }
        [CramField(13)]
        public decimal TotalAmount { get; set; }
        [CramField(14)]
        public string Subcontract { get; set; }
        [CramField(15)]
        public DateTime? ControlDate { get; set; }
        /// <summary>
        /// ShipToCode refers to Customer, the same type as the ShipTo navigation property below.
        /// </summary>
        [CramField(16, ForeignTable = typeof(Customer))]
        public string ShipToCode { get; set; }
        [CramField(17)]
        public string TimeMaterialContract { get; set; }
        [CramField(18)]
        public long InvoiceId { get; set; }
        [CramField(19)]
        public DateTime? DateReceived { get; set; }
        /// <summary>
        /// Forms and the navigation objects carry no CramField index and sit outside the numbered
        /// sequence; the ForeignTable marks are on the matching ids above (VendorId, JobId, PoId,
        /// ShipToCode).
        /// </summary>
        public List<DataGroup> Forms { get; set; }
        public Vendor Vendor { get; set; }
        public Job Job { get; set; }
        public PurchaseOrder PurchaseOrder { get; set; }
        public Customer ShipTo { get; set; }
    }

    /// <summary>
    /// Line of a Bill: Id and LineNum carry no index, while every other property continues Bill's
    /// numbering from 20.
    /// </summary>
    public class BillDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(20, ForeignTable = typeof(Item))]
        public string ItemId { get; set; }
        [CramField(21)]
        public decimal Quantity { get; set; }
        [CramField(22)]
        public decimal Price { get; set; }
        [CramField(23)]
        public decimal Amount { get; set; }
        [CramField(24, ForeignTable = typeof(GlAccount))]
        public long GlAccountId { get; set; }
        [CramField(25)]
        public decimal PerCaseQuantity { get; set; }
        [CramField(26)]
        public string PriceUpdateId { get; set; }
        [CramField(27, ForeignTable = typeof(JobClass))]
        public string JobClassId { get; set; }
        [CramField(28)]
        public string LotSerialNumbers { get; set; }
        [CramField(29)]
        public decimal FreightAmount { get; set; }
        [CramField(30)]
        public decimal ListPrice { get; set; }
        /// <summary>
        /// LinePoId lets each line name its own PurchaseOrder, separate from the header's PoId at
        /// 11.
        /// </summary>
        [CramField(31, ForeignTable = typeof(PurchaseOrder))]
        public long LinePoId { get; set; }
    }

    /// <summary>
    /// Table holding only a bill id, at index 0.
    /// </summary>
    [CramTable("3")]
    public class BillModified
    {
        [CramField(0)]
        public long Id { get; set; }
    }

    /// <summary>
    /// Id has no index here, so the numbered fields begin with Date at 0.
    /// </summary>
    [CramTable("!B")]
    public class BillPosted
    {
        public long Id { get; set; }
        [CramField(0)]
        public DateTime? Date { get; set; }
        [CramField(1)]
        public long CheckNumberForDate { get; set; }
        [CramField(2)]
        public long Ledger { get; set; }
        [CramField(3)]
        public decimal Spare0 { get; set; }
    }
}
