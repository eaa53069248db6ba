/*
 * Declares the Department record under table key "^": a flat class whose twenty properties carry
 * CramField numbers 0 to 19, with its three sale account fields marked as references to GlAccount.
 */
using System;
using HotChocolate;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a Department.
  /// </summary>
  [CramTable("^")]
  public class Department
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public string Name { get; set; }

    [CramField(2)]
    public string Spare0 { get; set; }

    /// <summary>
    /// OhCode1 to OhCode4, FixedOverhead and the three sale GL account ids occupy 3 to 10 here and
    /// appear in Job in the same order at 41 to 48, an offset of 38; for example,
    /// JobMaterialSaleGlAccountId is 9 here and Job.MaterialSaleGlAccountId is 47.
    /// </summary>
    [CramField(3)]
    public string OhCode1 { get; set; }

    [CramField(4)]
    public string OhCode2 { get; set; }

    [CramField(5)]
    public string OhCode3 { get; set; }

    [CramField(6)]
    public string OhCode4 { get; set; }

    [CramField(7)]
    public decimal FixedOverhead { get; set; }

    /// <summary>
    /// The GL account keys are long rather than string, so an unset reference reads as 0, not null.
    /// </summary>
    [CramField(8, ForeignTable = typeof(GlAccount))]
    public long JobLaborSaleGlAccountId { get; set; }

    [CramField(9, ForeignTable = typeof(GlAccount))]
    public long JobMaterialSaleGlAccountId { get; set; }

    [CramField(10, ForeignTable = typeof(GlAccount))]
    public long JobSubContractSaleGlAccountId { get; set; }

    [CramField(11)]
    public decimal MaterialDiscountPercent { get; set; }

    [CramField(12)]
    public decimal ManHoursPerDay { get; set; }

    [CramField(13)]
    public decimal LaborEfficiencyPercent { get; set; }

    [CramField(14)]
    public DateTime? StartDate { get; set; }

    [CramField(15)]
    public DateTime? TargetDate { get; set; }

    [CramField(16)]
    public DateTime? ScheduleCalcDate0 { get; set; }

    [CramField(17)]
    public DateTime? ScheduleCalcDate1 { get; set; }

    [CramField(18)]
    public DateTime? ScheduleCalcDate2 { get; set; }

    [CramField(19)]
    public string Spare1 { get; set; }
  }
}
