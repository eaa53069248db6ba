/*
 * A work order split into a header, its lines and a posted view, each mapped by CramTable.
 * WorkOrder numbers its fields 0 to 29 and names WorkOrderDetail as its Detail, whose fields
 * continue at 30 to 41. WorkOrderPosted has its own table attribute and uses 0 to 8. Several
 * numbered foreign keys sit beside unnumbered navigation properties, and the dates, forms,
 * shipments and details lists carry no numbers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.FormTemplates.JsonModels;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.DataModels.Sales;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Items;
using HotChocolate;

namespace CalvaTra.DataModels.WorkOrders
{
  [CramTable("o", Detail = typeof(WorkOrderDetail))]
  public class WorkOrder : ISalesTransaction
  {
    /// <summary>
    /// Long key, matched by WorkOrderDate's long RecordId and by OrderLoadMap.WorkOrderId.
    /// </summary>
    [CramField(0)] public long Id { get; set; }
    /// <summary>
    /// The foreign key carries the number while the navigation below it has none. The same pairing
    /// repeats for Salesperson, ShipToName, Job and CustomerType.
    /// </summary>
    [CramField(1, ForeignTable = typeof(Customer))] public string CustomerId { get; set; }
    public Customer Customer { get; set; }
    [CramField(2)] public string SlipNumber { get; set; }
    [CramField(3, ForeignTable = typeof(Salesperson))] public string SalespersonId { get; set; }
    public Salesperson Salesperson { get; set; }
    [CramField(4)] public DateTime? Date { get; set; }
    /// <summary>
    /// Not initialized, so it is null until assigned or loaded; Forms behaves the same.
    /// </summary>
    public List<WorkOrderDate> Dates { get; set; }
    /// <summary>
    /// Numbered 5, and names Item as its foreign table.
    /// </summary>
    [CramField(5, ForeignTable = typeof(Item))] public string TaxStatus { get; set; }
    [CramField(6)] public string ShipVia { get; set; }
    [CramField(7)] public string CustomerPoNumber { get; set; }
    [CramField(8)] public long OrigOrderId { get; set; }
    [CramField(9)] public DateTime? OrderDate { get; set; }
    [CramField(10)] public string Terms { get; set; }
    [CramField(11)] public decimal TotalInvoice { get; set; }
    [CramField(12)] public decimal TotalCost { get; set; }
    [CramField(13)] public decimal BackOrderAmountHeld { get; set; }
    [CramField(14)] public DateTime? DueDate { get; set; }
    [CramField(15)] public DateTime? DiscountDate { get; set; }
    [CramField(16)] public decimal DiscountAmount { get; set; }
    [CramField(17, ForeignTable = typeof(Name))] public string ShipToNameId { get; set; }
    public Name ShipToName { get; set; }
    [CramField(18)] public string Remark { get; set; }
    [CramField(19)] public DateTime? DeliveryDate { get; set; }
    [CramField(20)] public DateTime? DateBackOrdered { get; set; }
    [CramField(21, ForeignTable = typeof(Job))] public string JobId { get; set; }
    public Job Job { get; set; }
    [CramField(22)] public string AllowLateCharge { get; set; }
    [CramField(23, ForeignTable = typeof(CustomerType))] public string CustomerTypeId { get; set; }
    public CustomerType CustomerType { get; set; }
    [CramField(24)] public string InvoiceType { get; set; }
    /// <summary>
    /// Spare0 and Spare1 hold numbers 25 and 28, keeping the header's 0 to 29 sequence unbroken.
    /// </summary>
    [CramField(25)] public string Spare0 { get; set; }
    [CramField(26)] public string BillCode { get; set; }
    [CramField(27)] public string FreeFreight { get; set; }
    [CramField(28)] public string Spare1 { get; set; }
    [CramField(29)] public string Operator { get; set; }
    public List<DataGroup> Forms { get; set; }
    /// <summary>
    /// Shipments and Details start as empty lists, so lines can be added without a null check.
    /// </summary>
    public List<WorkOrderShipment> Shipments { get; set; } = new List<WorkOrderShipment>();
    public List<WorkOrderDetail> Details { get; set; } = new List<WorkOrderDetail>();
  }

  public class WorkOrderDetail
  {
    /// <summary>
    /// Id and LineNum are unnumbered, so the first numbered line field is ItemId at 30, one past
    /// the header's last, 29.
    /// </summary>
    public long Id { get; set; }
    public long LineNum { get; set; }
    [CramField(30, ForeignTable = typeof(Item))] public string ItemId { get; set; }
    public Item Item { get; set; }
    [CramField(31)] public decimal SellQuantity { get; set; }
    [CramField(32)] public decimal OrderedQuantity { get; set; }
    [CramField(33)] public string Unit { get; set; }
    [CramField(34)] public decimal ListPrice { get; set; }
    [CramField(35)] public decimal SellPrice { get; set; }
    [CramField(36)] public decimal Amount { get; set; }
    [CramField(37)] public decimal Cost { get; set; }
    /// <summary>
    /// A numbered foreign key stored as long, unlike this type's string ItemId.
    /// </summary>
    [CramField(38, ForeignTable = typeof(GlAccount))] public long GlAccountId { get; set; }
    /// <summary>
    /// Hidden from GraphQL, though it still carries number 39.
    /// </summary>
    [GraphQLIgnore] [CramField(39)] public string TaxableAndWeight { get; set; }
    [CramField(40)] public string QuotePricing { get; set; }
    [CramField(41)] public string JobClassIdAndSerialNumbers { get; set; }
    /// <summary>
    /// Back-reference to the owning order, hidden from GraphQL and unnumbered.
    /// </summary>
    [GraphQLIgnore] public WorkOrder WorkOrder { get; set; }
  }

  /// <summary>
  /// Has its own table id and no Detail, so its numbers start again at 0 and end at 8.
  /// </summary>
  [CramTable("!o")]
  public class WorkOrderPosted
  {
    // Musn't be CramField because Posted is a view of WorkOrder, not a question of which file the table resides in
    public long Id { get; set; }
    [CramField(0)] public DateTime? Date { get; set; }
    [CramField(1)] public string DiscountEarned { get; set; }
    [CramField(2)] public decimal PaymentAmt { get; set; }
    [CramField(3)] public string DepositPtr { get; set; }
    [CramField(4)] public string BilledMaterialPtr { get; set; }
    [CramField(5)] public string BilledApPtr { get; set; }
    [CramField(6)] public string ShippingPtr { get; set; }
    [CramField(7)] public decimal DiscountApplied { get; set; }
    [CramField(8)] public string InvoicePtr { get; set; }
  }
}
