/*
 * Describes the stock item record kept under table key "I", with each stored property tagged by a
 * CramField index. ItemDetail is named as the table's Detail type. The Item header uses indexes 0
 * through 99 with no gaps, and ItemDetail picks up at 100 through 104, so the two classes share
 * one index sequence. Through ForeignTable, properties point at GlAccount, Vendor,
 * PayrollCategory, JobClass and, three times, back at Item itself. Two List properties have no
 * CramField and act only as navigation to work order and invoice detail rows.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.DataModels.Items
{
    /// <summary>
    /// ItemDetail's first stored index is 100, directly after the header's last index 99. A new
    /// header field at 100 would duplicate the index already held by ItemDetail.AlternateItemId.
    /// </summary>
    [CramTable("I", Detail = typeof(ItemDetail))]
    public class Item
    {
        /// <summary>
        /// Because of null!, Id is null after construction even though the type says non-nullable.
        /// A caller must assign it before the value is read or stored.
        /// </summary>
        [CramField(0)]
        public String Id { get; set; } = null!;

        [CramField(1)]
        public String Description { get; set; } = "";

        /// <summary>
        /// This is the only foreign key in the class held as Int64; the others are strings. A new
        /// Item starts with 6810 here rather than zero.
        /// </summary>
        [CramField(2, ForeignTable = typeof(GlAccount))]
        public Int64 SaleGlAccountId { get; set; } = 6810; // See Company.SaleItemGlAccount

        [CramField(3)]
        public String Taxable { get; set; } = "";

        [CramField(4)]
        public String Unit { get; set; } = "";

        [CramField(5)]
        public String Multiplier { get; set; } = "";

        [CramField(6)]
        public Decimal ListPrice { get; set; }

        /// <summary>
        /// Nullable, so an item whose list price never changed holds null rather than
        /// DateTime.MinValue. The same holds for BookChanged and PriceChangeDate.
        /// </summary>
        [CramField(7)]
        public DateTime? ListChanged { get; set; }

        [CramField(8)]
        public Decimal BookCost { get; set; }

        [CramField(9)]
        public DateTime? BookChanged { get; set; }

        /// <summary>
        /// Foreign key to Vendor held as text. An item with no vendor keeps the empty default
        /// rather than null.
        /// </summary>
        [CramField(10, ForeignTable = typeof(Vendor))]
        public String VendorId { get; set; } = "";

        [CramField(11)]
        public String PrintCode { get; set; } = "";

        /// <summary>
        /// Maximum and Minimum are strings rather than numbers, so they can be blank, and any
        /// arithmetic on them needs parsing first.
        /// </summary>
        [CramField(12)]
        public String Maximum { get; set; } = "";

        [CramField(13)]
        public String Minimum { get; set; } = "";

        /// <summary>
        /// DiscountLevelA through DiscountLevelD are four parallel string fields at indexes 14 to
        /// 17, all empty by default.
        /// </summary>
        [CramField(14)]
        public String DiscountLevelA { get; set; } = "";

        [CramField(15)]
        public String DiscountLevelB { get; set; } = "";

        [CramField(16)]
        public String DiscountLevelC { get; set; } = "";

        [CramField(17)]
        public String DiscountLevelD { get; set; } = "";    // 'F'=fixed, 'S'=special
                                                        // this affects list charges if applicable
                                                        // not pur or cnd
        [CramField(18)]
        public String GroupId { get; set; } = "";

        [CramField(19)]
        public String Location { get; set; } = "";            // temp. only-Use FX serialNumber (or Custom Fields)

        [CramField(20)]
        public String PriceUpdateId { get; set; } = "";             // price update code

        [CramField(21)]
        public String AdditionalDescription { get; set; } = "";     // for sales text on statements

        [CramField(22)]
        public String Remark { get; set; } = "";            // multiple remarks

        [CramField(23)]
        public String PoDescription { get; set; } = "";       // for P. O.'s

        [CramField(24, ForeignTable = typeof(PayrollCategory))]
        public String PayrollCategoryId { get; set; } = "";

        [CramField(25, ForeignTable = typeof(JobClass))]
        public String JobClassId { get; set; } = "";

        [CramField(26)]
        public Decimal Msrp { get; set; }

        [CramField(27)]
        public Decimal FreightAdjustment { get; set; }

        [CramField(28)]
        public Decimal BuyCaseQuantity { get; set; }  // was previously piSize

        [CramField(29)]
        public String RestrictionId { get; set; } = "";

        [CramField(30)]
        public Decimal QuantityPerLabel { get; set; }

        [CramField(31)]
        public String CoreChargeRevision { get; set; } = "";

        [CramField(32)]
        public String ActivityLocation { get; set; } = "";

        /// <summary>
        /// Names another row of this same Item table; the empty default means no item is set.
        /// NewItemId and InventoryAdjustItemId point at Item in the same way.
        /// </summary>
        [CramField(33, ForeignTable = typeof(Item))]
        public String AutoOrderItemId { get; set; } = "";

        [CramField(34)]
        public String CommissionCode { get; set; } = "";

        [CramField(35)]
        public String Comment { get; set; } = "";               // for internal use

        [CramField(36)]
        public DateTime? PriceChangeDate { get; set; }

        [CramField(37)]
        public Decimal NewPrice { get; set; }

        [CramField(38)]
        public string StockCode { get; set; } = "";

        [CramField(39)]
        public String BuyDescription { get; set; } = "";

        [CramField(40)]
        public String ManufacturerAndCode1 { get; set; } = "";             //[24][66]

        [CramField(41)]
        public String ManufacturerAndCode2 { get; set; } = "";

        [CramField(42)]
        public String ManufacturerAndCode3 { get; set; } = "";

        /// <summary>
        /// Unlike every other string here, UPC defaults to the two characters "[]" rather than
        /// empty, so a blank check on a new Item will not find it empty.
        /// </summary>
        [CramField(43)]
        public String UPC { get; set; } = "[]";

        [CramField(44, ForeignTable = typeof(Item))]
        public String NewItemId { get; set; } = "";

        [CramField(45)]
        public String Weight { get; set; } = "";                //really decimal, but blank allowed

        [CramField(46)]
        public String TrackSerialNumber { get; set; } = "";

        [CramField(47)]
        public Decimal PreAdjustmentQuantity { get; set; }

        [CramField(48)]
        public String SpecialDiscount { get; set; } = "";        // sales discount for updating prices

        /// <summary>
        /// LeadTime is the only Int64 value field besides SaleGlAccountId; the other quantities and
        /// amounts are Decimal.
        /// </summary>
        [CramField(49)]
        public Int64 LeadTime { get; set; }

        [CramField(50)]
        public String AlternateUnit { get; set; } = "";

        [CramField(51)]
        public Decimal AlternateList { get; set; }

        [CramField(52)]
        public String Custom1 { get; set; } = "";

        [CramField(53)]
        public String Custom2 { get; set; } = "";

        [CramField(54)]
        public String Custom3 { get; set; } = "";

        [CramField(55)]
        public String Custom4 { get; set; } = "";

        [CramField(56)]
        public String Custom5 { get; set; } = "";

        [CramField(57)]
        public String Custom6 { get; set; } = "";

        [CramField(58)]
        public String Custom7 { get; set; } = "";

        [CramField(59)]
        public String Custom8 { get; set; } = "";

        [CramField(60, ForeignTable = typeof(Item))]
        public String InventoryAdjustItemId { get; set; } = "";            // for converting one item to another

        /// <summary>
        /// Paired with InventoryAdjustItemId just above. A new Item has an empty target id and a
        /// ratio of 0.
        /// </summary>
        [CramField(61)]
        public Decimal InventoryAdjustRatio { get; set; }

        [CramField(62)]
        public String Options { get; set; } = "";

        [CramField(63)]
        public String WhereUsed { get; set; } = "";

        [CramField(64)]
        public String PricingFormulas { get; set; } = "";

        [CramField(65)]
        public String OrderMultiple { get; set; } = "";            //rounds orders up to this qty.

        [CramField(66)]
        public String CountQuantity { get; set; } = "";            //for stock counting



        /// <summary>
        /// Spare1 through Spare33 fill indexes 67 to 99, so Spare1's index is 66 plus its number,
        /// for example Spare10 at 76. Renaming one for a new use keeps its index unchanged.
        /// </summary>
        [CramField(67)] public String Spare1 { get; set; } = "";
        [CramField(68)] public String Spare2 { get; set; } = "";
        [CramField(69)] public String Spare3 { get; set; } = "";
        [CramField(70)] public String Spare4 { get; set; } = "";
        [CramField(71)] public String Spare5 { get; set; } = "";
        [CramField(72)] public String Spare6 { get; set; } = "";
        [CramField(73)] public String Spare7 { get; set; } = "";
        [CramField(74)] public String Spare8 { get; set; } = "";
        [CramField(75)] public String Spare9 { get; set; } = "";
        [CramField(76)] public String Spare10 { get; set; } = "";
        [CramField(77)] public String Spare11 { get; set; } = "";
        [CramField(78)] public String Spare12 { get; set; } = "";
        [CramField(79)] public String Spare13 { get; set; } = "";
        [CramField(80)] public String Spare14 { get; set; } = "";
        [CramField(81)] public String Spare15 { get; set; } = "";
        [CramField(82)] public String Spare16 { get; set; } = "";
        [CramField(83)] public String Spare17 { get; set; } = "";
        [CramField(84)] public String Spare18 { get; set; } = "";
        [CramField(85)] public String Spare19 { get; set; } = "";
        [CramField(86)] public String Spare20 { get; set; } = "";
        [CramField(87)] public String Spare21 { get; set; } = "";
        [CramField(88)] public String Spare22 { get; set; } = "";
        [CramField(89)] public String Spare23 { get; set; } = "";
        [CramField(90)] public String Spare24 { get; set; } = "";
        [CramField(91)] public String Spare25 { get; set; } = "";
        [CramField(92)] public String Spare26 { get; set; } = "";
        [CramField(93)] public String Spare27 { get; set; } = "";
        [CramField(94)] public String Spare28 { get; set; } = "";
        [CramField(95)] public String Spare29 { get; set; } = "";
        [CramField(96)] public String Spare30 { get; set; } = "";
        [CramField(97)] public String Spare31 { get; set; } = "";
        [CramField(98)] public String Spare32 { get; set; } = "";
        [CramField(99)] public String Spare33 { get; set; } = "";

        // Navigation variables
        public List<WorkOrderDetail> WorkOrderDetails { get; set; } = null!;
        /// <summary>
        /// Like WorkOrderDetails, this list has no CramField, so it is not one of the indexed
        /// stored fields. Through null! it stays null until something assigns it.
        /// </summary>
        public List<InvoiceDetail> InvoiceDetails { get; set; } = null!;
    }

    /// <summary>
    /// Detail rows for an Item, tied to it only through the Detail setting on Item's CramTable. Id
    /// and LineNum carry no CramField; the stored fields take indexes 100 to 104.
    /// </summary>
    public class ItemDetail
    {
        /// <summary>
        /// Nullable here, while Item.Id is declared non-nullable. No ForeignTable is set on it.
        /// </summary>
        public String? Id { get; set; }

        /// <summary>
        /// LineNum is Int64 and untagged, just like Id; together they set one detail row apart from
        /// another of the same item.
        /// </summary>
        public Int64 LineNum { get; set; }

        /// <summary>
        /// Points at a different Item row; null when no alternate is set.
        /// </summary>
        [CramField(100, ForeignTable = typeof(Item))]
        public String? AlternateItemId { get; set; }

        /// <summary>
        /// Type0, Type1 and Type2 are nullable strings at indexes 101 to 103, so an unset value is
        /// null rather than empty.
        /// </summary>
        [CramField(101)]
        public String? Type0 { get; set; }

        [CramField(102)]
        public String? Type1 { get; set; }

        [CramField(103)]
        public String? Type2 { get; set; }

        // "W" Web     - Showing or does not show on your web site
        // "1"         - something to do with shared items between stores
        // "2"         - and stuff for Accpac integration
        // This is used to determine whether or not an item appears on multiple
        // stores's web sites
        [CramField(104)]
        public String? Spare34 { get; set; }
    }
}
