/*
 * Describes one cabinet order record bound to table "pcx", with each field number from 0 to 44
 * used once. Six properties carry ForeignTable references to Customer, SalesLead, Salesperson,
 * Name, CustomerType and Invoice. Two of these, SalesLeadId and InvoiceId, are long, and the rest
 * are strings. Strings start empty, decimals start at zero and the DateTime fields start at
 * DateTime.MinValue.
 */
using System;

namespace CalvaTra.DataModels.Cabinets
{
    [CramTable("pcx")]
    public class CabinetOrder
    {
        /// <summary>
        /// Id is a long here, unlike the string Id of Cabinet, so a new instance has Id 0.
        /// </summary>
        [CramField(0)]
        public long Id { get; set; }
        [CramField(1, ForeignTable = typeof(Contacts.Customer))]
        public string CustomerId { get; set; } = string.Empty;
        [CramField(2)]
        public DateTime Date { get; set; }
        /// <summary>
        /// SalesLeadId is a long, so when it is never set it is 0, not an empty string.
        /// </summary>
        [CramField(3, ForeignTable = typeof(SalesLeads.SalesLead))]
        public long SalesLeadId { get; set; }
        [CramField(4)]
        public string Zone { get; set; } = string.Empty;
        [CramField(5)]
        public string MaterialOrder { get; set; } = string.Empty;
        [CramField(6, ForeignTable = typeof(Salespeople.Salesperson))]
        public string SalespersonId { get; set; } = string.Empty;
        [CramField(7)]
        public string TaxStatus { get; set; } = string.Empty;
        [CramField(8)]
        public string ShipVia { get; set; } = string.Empty;
        [CramField(9)]
        public string Terms { get; set; } = string.Empty;
        [CramField(10, ForeignTable = typeof(Contacts.Name))]
        public string ShipToNameId { get; set; } = string.Empty;
        [CramField(11, ForeignTable = typeof(Contacts.CustomerType))]
        public string CustomerTypeId { get; set; } = string.Empty;
        [CramField(12)]
        public string CustomerPONumber { get; set; } = string.Empty;
        [CramField(13)]
        public string CabinetStyle { get; set; } = string.Empty;
        [CramField(14)]
        public string DoorStyle { get; set; } = string.Empty;
        [CramField(15)]
        public string WoodSpecies { get; set; } = string.Empty;
        [CramField(16)]
        public string StainColor { get; set; } = string.Empty;
        [CramField(17)]
        public string PaintColor { get; set; } = string.Empty;
        [CramField(18)]
        public string LaminateSelection { get; set; } = string.Empty;
        [CramField(19)]
        public string Hardware { get; set; } = string.Empty;
        [CramField(20)]
        public string ProductionNumber { get; set; } = string.Empty;
        [CramField(21)]
        public string ChargeToCode1 { get; set; } = string.Empty;
        [CramField(22)]
        public string ChargeToCode2 { get; set; } = string.Empty;
        [CramField(23)]
        public string JobName { get; set; } = string.Empty;
        [CramField(24)]
        public string JobNote1 { get; set; } = string.Empty;
        [CramField(25)]
        public string JobNote2 { get; set; } = string.Empty;
        /// <summary>
        /// ChargeAmount2 holds field 26 and ChargeAmount1 holds field 27, so the suffix runs
        /// opposite to the field order, unlike ChargeToCode1 and ChargeToCode2 at 21 and 22. Match
        /// these properties by field number.
        /// </summary>
        [CramField(26)]
        public decimal ChargeAmount2 { get; set; }
        [CramField(27)]
        public decimal ChargeAmount1 { get; set; }
        [CramField(28)]
        public decimal ContractAmount { get; set; }
        [CramField(29)]
        public decimal ShopValue { get; set; }
        /// <summary>
        /// The dates from ScheduledDelivery through Billed, plus LoadTrack and Assembled, are
        /// non-nullable DateTime. An unset date therefore equals DateTime.MinValue, and code must
        /// test against that value rather than against null.
        /// </summary>
        [CramField(30)]
        public DateTime ScheduledDelivery { get; set; }
        [CramField(31)]
        public DateTime Confirmed { get; set; }
        [CramField(32)]
        public DateTime ReadyToCut { get; set; }
        [CramField(33)]
        public DateTime Cut { get; set; }
        [CramField(34)]
        public DateTime Shipped { get; set; }
        [CramField(35)]
        public DateTime Billed { get; set; }
        /// <summary>
        /// TotalNetAmount sits beside four separate amount fields at 37 to 39 and 42, and nothing
        /// in this class sums them or checks them against each other.
        /// </summary>
        [CramField(36)]
        public decimal TotalNetAmount { get; set; }
        [CramField(37)]
        public decimal FormicaAmount { get; set; }
        [CramField(38)]
        public decimal AppliancesAmount { get; set; }
        [CramField(39)]
        public decimal OtherAmount { get; set; }
        [CramField(40)]
        public string ChargeNotes { get; set; } = string.Empty;
        [CramField(41)]
        public DateTime LoadTrack { get; set; }
        [CramField(42)]
        public decimal CorianAmount { get; set; }
        /// <summary>
        /// InvoiceId, like SalesLeadId, is a long reference that defaults to 0.
        /// </summary>
        [CramField(43, ForeignTable = typeof(Invoices.Invoice))]
        public long InvoiceId { get; set; }
        [CramField(44)]
        public DateTime Assembled { get; set; }
    }
}
