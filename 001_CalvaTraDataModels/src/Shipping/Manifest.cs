/*
 * A shipping manifest row mapped by CramTable through numbered fields 0 to 39, one property per
 * number with no gaps. Four fields name a related table: ShipMethod and Zone both point to
 * ShippingCharges, Code points to Customer, and ZipCodeId points to ZipCode. Unlike BaseModel
 * entities, it has a long Id and no audit fields or row version.
 */
using System;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Shipping
{
  [CramTable(";")]
  public class Manifest
  {
    /// <summary>
    /// Numbers are set explicitly. Moving or renaming a property keeps its number, while editing
    /// the number moves the field.
    /// </summary>
    [CramField(0)] public long Id { get; set; }
    [CramField(1)] public string Time { get; set; }
    [CramField(2)] public decimal ActualWeight { get; set; }
    [CramField(3)] public string TrackingNumber { get; set; }
    [CramField(4)] public long InvoiceIdOrTypeCode { get; set; }
    /// <summary>
    /// Nullable, so a missing date is null rather than DateTime.MinValue. The time of day is kept
    /// apart in the string Time.
    /// </summary>
    [CramField(5)] public DateTime? Date { get; set; }
    /// <summary>
    /// ShipMethod and Zone both reference ShippingCharges, at numbers 6 and 10.
    /// </summary>
    [CramField(6, ForeignTable = typeof(ShippingCharges))]public string ShipMethod { get; set; }
    [CramField(7, ForeignTable = typeof(Customer))] public string Code { get; set; }
    [CramField(8)] public string Department { get; set; }
    [CramField(9, ForeignTable = typeof(ZipCode))] public string ZipCodeId { get; set; }
    [CramField(10, ForeignTable = typeof(ShippingCharges))] public string Zone { get; set; }
    [CramField(11)] public string PackageNumber { get; set; }
    [CramField(12)] public string Oversize { get; set; }
    [CramField(13)] public string DocDeliveryConfirmationRequest { get; set; }
    [CramField(14)] public string RcResidentialCommercial { get; set; }
    /// <summary>
    /// The amount fields at 15 to 18 are non-nullable decimals and read as 0 when unset.
    /// </summary>
    [CramField(15)] public decimal ShipCharges { get; set; }
    [CramField(16)] public decimal DeclaredValue { get; set; }
    [CramField(17)] public decimal CODCharges { get; set; }
    [CramField(18)] public decimal CODAmount { get; set; }
    [CramField(19)] public string Name { get; set; }
    [CramField(20)] public string Attention { get; set; }
    [CramField(21)] public string StreetAddress { get; set; }
    [CramField(22)] public string City { get; set; }
    [CramField(23)] public string State { get; set; }
    [CramField(24)] public string ZipExtension { get; set; }
    [CramField(25)] public string Country { get; set; }
    [CramField(26)] public string PickerNumber { get; set; }
    [CramField(27)] public string PackerNumber { get; set; }
    [CramField(28)] public string DocumentType { get; set; }
    [CramField(29)] public string Remark { get; set; }
    [CramField(30)] public string AddressType { get; set; }
    [CramField(31)] public string InvoiceShipVia { get; set; }
    [CramField(32)] public string OriginalShipping { get; set; }
    [CramField(33)] public string Checker { get; set; }
    [CramField(34)] public string Shipper { get; set; }
    [CramField(35)] public string RushOrUrgent { get; set; }
    [CramField(36)] public string LabelURL { get; set; }
    [CramField(37)] public string Dimensions { get; set; }
    [CramField(38)] public string LabelId { get; set; }
    /// <summary>
    /// Highest number, 39, which gives 40 fields in all.
    /// </summary>
    [CramField(39)] public string PhoneNumber { get; set; }
  }
}
