/*
 * Describes a scale ticket record mapped by CramTable and CramField, with indexes 0 to 36 and no
 * gaps. It carries the party, vehicle and item, the gross and tare weighings with their dates and
 * times, a sell price and a set of test readings. Key fields name their target model through
 * ForeignTable: Customer, Vendor, Item and CreditCardTransaction.
 */
using System;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Deposits;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.ScaleTicket

{
    /// <summary>
    /// The table code is lower-case "s", which differs from Salesperson's "S" only by case.
    /// </summary>
    [CramTable("s")]
    public class ScaleTicket
    {
        [CramField(0)] public long Id { get; set; }
        [CramField(1)] public string? Description { get; set; }
        [CramField(2)] public string? WeighMaster { get; set; }
        [CramField(3, ForeignTable = typeof(Customer))] public string? CustomerId { get; set; }
        [CramField(4, ForeignTable = typeof(Vendor))] public string? VendorId { get; set;  }
        [CramField(5)] public string? Name { get; set; }
        [CramField(6)] public string? Attention { get; set; }
        [CramField(7)] public string? Address { get; set; }
        [CramField(8)] public string? CityStateZip { get; set; }
        [CramField(9)] public string? VehicleLicense { get; set; }
        [CramField(10)] public string? TrailerLicense { get; set; }
        [CramField(11)] public string? CleanTruckCertifier { get; set; }
        [CramField(12, ForeignTable = typeof(Item))] public string? ItemId { get; set;  }
        /// <summary>
        /// Each weighing splits its date, a nullable DateTime, from its time, a string.
        /// </summary>
        [CramField(13)] public long GrossWeight { get; set; }
        [CramField(14)] public DateTime? GrossDate { get; set; }
        [CramField(15)] public string? GrossTime { get; set; }
        [CramField(16)] public long TareWeight { get; set; }
        [CramField(17)] public DateTime? TareDate { get; set; }
        [CramField(18)] public string? TareTime { get; set; }
        /// <summary>
        /// Stored, not computed: nothing here sets NetWeight to GrossWeight minus TareWeight, so
        /// 42000 gross and 15000 tare give 27000 only if the writer stored that value.
        /// </summary>
        [CramField(19)] public long NetWeight { get; set; }
        [CramField(20)] public string? DriverOnOff { get; set; }
        [CramField(21)] public string? TransactionType { get; set; }
        /// <summary>
        /// The bin key points to Item, the same model as ItemId.
        /// </summary>
        [CramField(22, ForeignTable = typeof(Item))] public string? BinId { get; set; }
        [CramField(23)] public string? VehicleDescription { get; set; }
        [CramField(24)] public string? Remark { get; set; }
        [CramField(25)] public decimal SellPrice { get; set; }
        /// <summary>
        /// A numeric key into CreditCardTransaction, unlike the text keys elsewhere on the ticket.
        /// </summary>
        [CramField(26, ForeignTable = typeof(CreditCardTransaction))] public long SignatureId { get; set; }
        [CramField(27)] public string? TestItem { get; set; }
        [CramField(28)] public DateTime? TestDate { get; set; }
        [CramField(29)] public string? TestTime { get; set; }
        [CramField(30)] public decimal Moisture { get; set; }
        [CramField(31)] public decimal TestWeight { get; set; }
        [CramField(32)] public decimal Temperature { get; set; }
        [CramField(33)] public decimal ForeignMatter { get; set; }
        [CramField(34)] public decimal Spare34 { get; set; }
        [CramField(35)] public string? DriverName { get; set; }
        [CramField(36)] public string? TruckingCompanyName { get; set; }
    }
}
