/*
 * Describes a purchase order as one flat record: vendor, dates, amounts, shipping details and four
 * lines of special instructions. Every stored property carries a CramField index, and the indexes
 * run from 0 to 39 with no gaps. The CramTable attribute gives the class its table code and names
 * PurchaseOrderDetail as its detail type. Properties that hold keys to other records name their
 * target model through ForeignTable, here Vendor and Job.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.DataModels.PurchaseOrders
{
    [CramTable("O", Detail = typeof(PurchaseOrderDetail))]
    public class PurchaseOrder
    {
        [CramField(0)] public long Id { get; set; }
        /// <summary>
        /// Holds the vendor key as text rather than a Vendor object; ForeignTable only records
        /// which model the key refers to.
        /// </summary>
        [CramField(1, ForeignTable = typeof(Vendor))] public string? VendorId { get; set; }
        [CramField(2)] public DateTime? Date { get; set; }
        [CramField(3)] public string? VendorInvoiceNumber { get; set; }
        [CramField(4)] public string? Terms { get; set; }
        [CramField(5)] public DateTime? NetDueDate { get; set; }
        [CramField(6)] public DateTime? DiscountDate { get; set; }
        [CramField(7)] public decimal DiscountAmount { get; set; }
        /// <summary>
        /// The job key is linked to Job through ForeignTable alone, with no navigation property.
        /// </summary>
        [CramField(8, ForeignTable = typeof(Job))] public string? JobId {get;set;}
        [CramField(9)] public string? AutoPay { get; set; }
        [CramField(10)] public DateTime? OrderDate { get; set; }
        [CramField(11)] public string? PoNumber { get; set; }
        [CramField(12)] public long TimesBackordered { get; set; }
        /// <summary>
        /// Stored as a plain value; nothing here derives it from detail lines or subtracts
        /// DiscountAmount from it.
        /// </summary>
        [CramField(13)] public decimal TotalAmount { get; set; }
        [CramField(14)] public string? Subcontract { get; set; }
        [CramField(15)] public DateTime? ControlDate { get; set; }
        [CramField(16)] public string? ShipToCode { get; set; }
        [CramField(17)] public string? TimeMaterialContract { get; set; }
        [CramField(18)] public long ArInvoiceId { get; set; }
        [CramField(19)] public long LockFlag { get; set; }
        [CramField(20)] public string? AddressCode { get; set; }
        [CramField(21)] public string? Salesperson { get; set; }
        [CramField(22)] public DateTime? OrderShipDate { get; set; }
        [CramField(23)] public string? PricePo { get; set; }
        [CramField(24)] public decimal TotalWeight { get; set; }
        [CramField(25)] public string? OrderType { get; set; }
        [CramField(26)] public string? VendorName { get; set; }
        [CramField(27)] public string? VendorAttention { get; set; }
        [CramField(28)] public string? VendorStreet { get; set; }
        [CramField(29)] public string? VendorCityStateZip { get; set; }
        [CramField(30)] public string? VendorPhone { get; set; }
        [CramField(31)] public string? PurchaserAccountNumber { get; set; }
        [CramField(32)] public string? Requestor { get; set; }
        [CramField(33)] public string? ShipVia { get; set; }
        [CramField(34)] public string? FobPoint { get; set; }
        [CramField(35)] public string? Taxable { get; set; }
        [CramField(36)] public string? SpecialInstructions1 { get; set; }
        [CramField(37)] public string? SpecialInstructions2 { get; set; }
        [CramField(38)] public string? SpecialInstructions3 { get; set; }
        [CramField(39)] public string? SpecialInstructions4 { get; set; }
        /// <summary>
        /// Has no CramField index, so it sits outside the indexed fields, and it starts as null
        /// rather than an empty list, so readers must check for null.
        /// </summary>
        public List<DataGroup>? Forms { get; set; } = null;
    }
}
