/*
 * Defines a sales lead record and the two lookup tables it points to, lead sources and status
 * reasons. All three classes are marked with CramTable(null) and indexed by CramField. SalesLead
 * fields run from 0 to 35 with no gaps, and each lookup table has an Id at 0 and a Description at
 * 1. Every string property starts as an empty string, so a new object holds no null text.
 */
using System;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.SalesLeads
{
    [CramTable(null)]
    public class SalesLead
    {
        [CramField(0)] public long Id { get; set; }
        /// <summary>
        /// The customer key is held as text; ForeignTable names the model the value refers to, and
        /// there is no navigation property.
        /// </summary>
        [CramField(1, ForeignTable = typeof(Customer))] public string CustomerId { get; set; }= string.Empty;
        [CramField(2)] public string Name { get; set; } = string.Empty;
        [CramField(3)] public string Attention { get; set; } = string.Empty;
        [CramField(4)] public string StreetAddress { get; set; } = string.Empty;
        [CramField(5, ForeignTable = typeof(ZipCode))] public string ZipCodeId { get; set; } = string.Empty;
        [CramField(6)] public string ZipExt { get; set; } = string.Empty;
        [CramField(7)] public string OfficePhone { get; set; } = string.Empty;
        [CramField(8)] public string County { get; set; } = string.Empty;
        [CramField(9)] public string JobType { get; set; } = string.Empty;
        [CramField(10, ForeignTable = typeof(SalesLeadSource))] public string LeadSourceId { get; set; } = string.Empty;
        /// <summary>
        /// Written as Salespeople.Salesperson because that type lives in a sibling namespace.
        /// </summary>
        [CramField(11, ForeignTable = typeof(Salespeople.Salesperson))] public string SalespersonId { get; set; } = string.Empty;
        /// <summary>
        /// ReasonNotSoldId and ReasonSoldId both point to SalesLeadStatusReason, so one lookup
        /// table serves both outcomes.
        /// </summary>
        [CramField(12, ForeignTable = typeof(SalesLeadStatusReason))] public string ReasonNotSoldId { get; set; } = string.Empty;
        [CramField(13)] public string TakenBy { get; set; } = string.Empty;
        /// <summary>
        /// The entry time is kept as text, apart from the Entered date.
        /// </summary>
        [CramField(14)] public string TimeEntered { get; set; } = string.Empty;
        /// <summary>
        /// These dates are non-nullable, so an unset step reads as DateTime.MinValue, not null, and
        /// a check for a missing date must test for that value.
        /// </summary>
        [CramField(15)] public DateTime Entered { get; set; }
        [CramField(16)] public DateTime Assigned { get; set; }
        [CramField(17)] public DateTime Contacted { get; set; }
        [CramField(18)] public DateTime Meeting { get; set; }
        [CramField(19)] public DateTime Quoted { get; set; }
        [CramField(20)] public DateTime Sold { get; set; }
        [CramField(21)] public decimal QuotedAmount { get; set; }
        [CramField(22)] public decimal SaleAmount { get; set; }
        [CramField(23)] public string JobTypeNotes { get; set; } = string.Empty;
        [CramField(24)] public string LeadSourceNotes { get; set; } = string.Empty;
        [CramField(25)] public string ReasonNotSoldNotes { get; set; } = string.Empty;
        [CramField(26)] public string Note1 { get; set; } = string.Empty;
        [CramField(27)] public string Note2 { get; set; } = string.Empty;
        [CramField(28)] public string Note3 { get; set; } = string.Empty;
        [CramField(29)] public string Note4 { get; set; } = string.Empty;
        [CramField(30)] public string Note5 { get; set; } = string.Empty;
        [CramField(31, ForeignTable = typeof(SalesLeadStatusReason))] public string ReasonSoldId { get; set; } = string.Empty;
        [CramField(32)] public string Showroom { get; set; } = string.Empty;
        [CramField(33)] public string Field33 { get; set; } = string.Empty;
        [CramField(34)] public string ReasonSoldNotes { get; set; } = string.Empty;
        [CramField(35)] public string Email { get; set; } = string.Empty;
    }

    [CramTable(null)]
    public class SalesLeadSource
    {
        [CramField(0)] public string Id { get; set; }= string.Empty;
        [CramField(1)] public string Description { get; set; }= string.Empty;
    }

    [CramTable(null)]
    public class SalesLeadStatusReason
    {
        [CramField(0)] public string Id { get; set; } = string.Empty;
        [CramField(1)] public string Description { get; set; } = string.Empty;
    }
}
