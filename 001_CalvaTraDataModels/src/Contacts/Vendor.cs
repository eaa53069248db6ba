/*
 * Models a vendor record with CramField indices 0 to 59 under CramTable. Apart from the nullable
 * Id, every indexed string starts as an empty string, so a new Vendor has no null text in them.
 * CreditLimit and OrigNetDays are numeric and start at 0. Three fields declare a ForeignTable:
 * ZipCodeId points to ZipCode, RemitToNameId to Name, and OrderFromVendorId back to Vendor itself.
 */
using System.Collections.Generic;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("V")]
    public class Vendor
    {
        #nullable enable
        [CramField(0)]
        public string? Id { get; set; }

        /// <summary>
        /// This Name is a string property, distinct from the Name class that RemitToNameId points
        /// to through ForeignTable.
        /// </summary>
        [CramField(1)]
        public string Name { get; set; } = "";

        [CramField(2)]
        public string Attention { get; set; } = "";

        [CramField(3)]
        public string StreetAddress { get; set; } = "";

        /// <summary>
        /// ZipCodeId defaults to empty rather than null, so a missing zip shows up as an empty
        /// string.
        /// </summary>
        [CramField(4, ForeignTable = typeof(ZipCode))]
        public string ZipCodeId { get; set; } = "";

        /// <summary>
        /// ZipCode has no index and stays null until assigned, and this class does not keep it in
        /// step with ZipCodeId.
        /// </summary>
        public ZipCode? ZipCode { get; set; }

        [CramField(5)]
        public string ZipExt { get; set; } = "";

        [CramField(6)]
        public string Email { get; set; } = "";

        [CramField(7)]
        public string Phone { get; set; } = "";

        [CramField(8)]
        public string PrintCode { get; set; } = "";

        /// <summary>
        /// CreditLimit is a decimal and OrigNetDays a long. DiscountDays, DiscountPercent and
        /// NewNetDays are strings, so only these two hold typed numbers.
        /// </summary>
        [CramField(9)]
        public decimal CreditLimit { get; set; }

        [CramField(10)]
        public string GlAccounts { get; set; } = "";

        [CramField(11)]
        public string FedId { get; set; } = "";

        [CramField(12)]
        public string FicaId { get; set; } = "";

        [CramField(13)]
        public string Salesperson { get; set; } = "";

        [CramField(14)]
        public string SalespersonPhone { get; set; } = "";

        [CramField(15)]
        public string PurchaserAccount { get; set; } = "";

        [CramField(16)]
        public long OrigNetDays { get; set; }

        [CramField(17)]
        public string DiscountDays { get; set; } = "";

        [CramField(18)]
        public string DiscountPercent { get; set; } = "";

        [CramField(19)]
        public string PoSpecialInstructions1 { get; set; } = "";

        [CramField(20)]
        public string PoSpecialInstructions2 { get; set; } = "";

        [CramField(21)]
        public string PoAddresses { get; set; } = "";

        [CramField(22)]
        public string AutoPay { get; set; } = "";

        [CramField(23)]
        public string Subcontract { get; set; } = "";

        /// <summary>
        /// Terms defaults to a JSON object with an empty remark, an empty details array, and empty
        /// recurring, pay_by_serial and electronic_pay values. It is laid out with CRLF line breaks
        /// and two-space indent, so a new Vendor's terms are valid JSON rather than empty.
        /// </summary>
        [CramField(24)]
        public string Terms { get; set; } = "{\r\n  \"remark\": \"\",\r\n  \"details\": [],\r\n  \"recurring\": \"\",\r\n  \"pay_by_serial\": \"\",\r\n  \"electronic_pay\": \"\"\r\n}";

        [CramField(25)]
        public string Taxable { get; set; } = "";

        [CramField(26)]
        public string NewNetDays { get; set; } = "";

        [CramField(27)]
        public string DeletePo { get; set; } = "";

        [CramField(28)]
        public string Incorporated { get; set; } = "";

        [CramField(29)]
        public string Fax { get; set; } = "";

        [CramField(30)]
        public string PricePo { get; set; } = "";

        [CramField(31)]
        public string SalespersonFax { get; set; } = "";

        [CramField(32)]
        public string Remark { get; set; } = "";

        /// <summary>
        /// RemitToNameId is declared as a link to the Name table rather than to Vendor.
        /// </summary>
        [CramField(33, ForeignTable = typeof(Name))]
        public string RemitToNameId { get; set; } = "";

        [CramField(34)]
        public string Fob { get; set; } = "";

        [CramField(35)]
        public string ShipResidentialCommercial { get; set; } = "";

        [CramField(36)]
        public string OldId { get; set; } = "";

        /// <summary>
        /// OrderFromVendorId refers back to the Vendor table itself, and its default empty string
        /// names no vendor.
        /// </summary>
        [CramField(37, ForeignTable = typeof(Vendor))]
        public string OrderFromVendorId { get; set; } = "";

        [CramField(38)]
        public string ListForPrepayment { get; set; } = "";

        [CramField(39)]
        public string Spare1 { get; set; } = "";

        [CramField(40)]
        public string Spare2 { get; set; } = "";

        [CramField(41)]
        public string Spare3 { get; set; } = "";

        [CramField(42)]
        public string Spare4 { get; set; } = "";

        [CramField(43)]
        public string Spare5 { get; set; } = "";

        [CramField(44)]
        public string Spare6 { get; set; } = "";

        [CramField(45)]
        public string Spare7 { get; set; } = "";

        /// <summary>
        /// SecondaryAddress takes index 46 between Spare7 and Spare9, so there is no Spare8. Any
        /// new field still needs an unused index.
        /// </summary>
        [CramField(46)]
        public string SecondaryAddress { get; set; } = "";

        [CramField(47)]
        public string Spare9 { get; set; } = "";

        [CramField(48)]
        public string Spare10 { get; set; } = "";

        [CramField(49)]
        public string Spare11 { get; set; } = "";

        [CramField(50)]
        public string QuickBooksNameKey { get; set; } = "";

        [CramField(51)]
        public string Salutation { get; set; } = "";

        /// <summary>
        /// Last, First and Middle are held apart from Name at index 1, and nothing here builds one
        /// from the others.
        /// </summary>
        [CramField(52)]
        public string Last { get; set; } = "";

        [CramField(53)]
        public string First { get; set; } = "";

        [CramField(54)]
        public string Middle { get; set; } = "";

        [CramField(55)]
        public string Township { get; set; } = "";

        [CramField(56)]
        public string County { get; set; } = "";

        [CramField(57)]
        public string Spare12 { get; set; } = "";

        [CramField(58)]
        public string Spare13 { get; set; } = "";

        [CramField(59)]
        public string Spare14 { get; set; } = "";

        /// <summary>
        /// Locations has no index and no initializer, so it stays null until assigned.
        /// </summary>
        public List<Location>? Locations { get; set; }
        #nullable restore
    }
}
