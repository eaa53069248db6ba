/*
 * Defines a salesperson record and a record of posted sales and cost figures, each mapped with
 * CramTable and CramField indexes. Salesperson uses indexes 0 to 34 with no gaps.
 * SalespersonPosted uses 0 to 13 and leaves its Id unindexed. Nothing in these classes links a
 * posted record to its salesperson.
 */
using System;

namespace CalvaTra.DataModels.Salespeople
{
    /// <summary>
    /// Represents a salesperson entry in the database
    /// </summary>
    [CramTable("S")]
    public class Salesperson
    {
        [CramField(0)] public string? Id { get; set; }
        [CramField(1)] public string? Name { get; set; }
        [CramField(2)] public string? DefaultCommissionCode { get; set; }
        /// <summary>
        /// The job values are numbers here, not text keys, and carry no ForeignTable link.
        /// </summary>
        [CramField(3)] public long CurrentJob { get; set; }
        [CramField(4)] public long PrimaryJob { get; set; }
        /// <summary>
        /// Commission codes A to L sit at indexes 5 to 16, but M to Z resume at 21 after Phone,
        /// Extension, UserNumber and Custom, so letter order does not follow index order.
        /// </summary>
        [CramField(5)] public string? CommissionCodeA { get; set; }
        [CramField(6)] public string? CommissionCodeB { get; set; }
        [CramField(7)] public string? CommissionCodeC { get; set; }
        [CramField(8)] public string? CommissionCodeD { get; set; }
        [CramField(9)] public string? CommissionCodeE { get; set; }
        [CramField(10)] public string? CommissionCodeF { get; set; }
        [CramField(11)] public string? CommissionCodeG { get; set; }
        [CramField(12)] public string? CommissionCodeH { get; set; }
        [CramField(13)] public string? CommissionCodeI { get; set; }
        [CramField(14)] public string? CommissionCodeJ { get; set; }
        [CramField(15)] public string? CommissionCodeK { get; set; }
        [CramField(16)] public string? CommissionCodeL { get; set; }
        [CramField(17)] public string? Phone { get; set; }
        [CramField(18)] public string? Extension { get; set; }
        [CramField(19)] public string? UserNumber { get; set; }
        [CramField(20)] public string? Custom { get; set; }
        [CramField(21)] public string? CommissionCodeM { get; set; }
        [CramField(22)] public string? CommissionCodeN { get; set; }
        [CramField(23)] public string? CommissionCodeO { get; set; }
        [CramField(24)] public string? CommissionCodeP { get; set; }
        [CramField(25)] public string? CommissionCodeQ { get; set; }
        [CramField(26)] public string? CommissionCodeR { get; set; }
        [CramField(27)] public string? CommissionCodeS { get; set; }
        [CramField(28)] public string? CommissionCodeT { get; set; }
        [CramField(29)] public string? CommissionCodeU { get; set; }
        [CramField(30)] public string? CommissionCodeV { get; set; }
        [CramField(31)] public string? CommissionCodeW { get; set; }
        [CramField(32)] public string? CommissionCodeX { get; set; }
        [CramField(33)] public string? CommissionCodeY { get; set; }
        [CramField(34)] public string? CommissionCodeZ { get; set; }
    }

    /// <summary>
    /// Marked with its own table code, separate from the one on Salesperson.
    /// </summary>
    [CramTable("!S")]
    public class SalespersonPosted
    {
        /// <summary>
        /// Has no CramField, so it sits outside the indexed fields, and Date takes index 0.
        /// </summary>
        public string? Id { get; set; }
        [CramField(0)] public DateTime? Date { get; set; }
        /// <summary>
        /// Sales at indexes 1 to 3 and cost at 4 to 6 follow the same MTD, PriorMON, PriorYTD
        /// order.
        /// </summary>
        [CramField(1)] public decimal? MTDSales { get; set; }
        [CramField(2)] public decimal? PriorMONSales { get; set; }
        [CramField(3)] public decimal? PriorYTDSales { get; set; }
        [CramField(4)] public decimal? MTDCost { get; set; }
        [CramField(5)] public decimal? PriorMONCost { get; set; }
        [CramField(6)] public decimal? PriorYTDCost { get; set; }
        [CramField(7)] public decimal? Field7 { get; set; }
        [CramField(8)] public decimal? Field8 { get; set; }
        [CramField(9)] public decimal? Field9 { get; set; }
        /// <summary>
        /// Held as plain strings; nothing here parses them.
        /// </summary>
        [CramField(10)] public string? InvoicePtrs { get; set; }
        [CramField(11)] public string? OrderPtrs { get; set; }
        [CramField(12)] public string? ClosePhoneLogPtrs { get; set; }
        [CramField(13)] public string? OpenPhoneLogPtrs { get; set; }
    }
}
