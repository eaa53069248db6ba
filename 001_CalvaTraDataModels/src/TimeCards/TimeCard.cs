/*
 * An employee time card split into a header type and a line type. TimeCard carries the CramTable
 * attribute and names TimeCardDetail as its Detail type. Header fields are numbered 0 to 9, and
 * detail fields continue at 10 to 25 with no overlap. Foreign tables link to Employee, Item, Job,
 * PayrollCategory and JobClass.
 */
using System;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.DataModels.TimeCards
{
  [CramTable("T", Detail = typeof(TimeCardDetail))]
  public class TimeCard
  {
    [CramField(0)] public long Id { get; set; }
    [CramField(1)] public DateTime? Date { get; set; }
    [CramField(2, ForeignTable = typeof(Employee))] public string EmployeeId { get; set; }
    [CramField(3)] public decimal TotalHours { get; set; }
    [CramField(4)] public decimal BenefitHours { get; set; }
    [CramField(5)] public decimal OvertimeTotalHours { get; set; }
    [CramField(6)] public decimal OvertimeFactor { get; set; }
    /// <summary>
    /// Spare1 to Spare3 take numbers 7 to 9, so the header numbering has no gaps.
    /// </summary>
    [CramField(7)] public string Spare1 { get; set; }
    [CramField(8)] public string Spare2 { get; set; }
    [CramField(9)] public string Spare3 { get; set; }
  }

  /// <summary>
  /// Has no CramTable attribute of its own; it is tied to the table only through TimeCard's Detail.
  /// </summary>
  public class TimeCardDetail
  {
    /// <summary>
    /// Id and LineNum have no number, so the first numbered line field is ItemId at 10, one past
    /// the header's last, 9.
    /// </summary>
    public long Id { get; set; }
    public long LineNum { get; set; }
    [CramField(10, ForeignTable = typeof(Item))] public string ItemId { get; set; }
    [CramField(11, ForeignTable = typeof(Job))] public string JobId { get; set; }
    [CramField(12)] public decimal Hours { get; set; }
    [CramField(13)] public decimal Rate { get; set; }
    [CramField(14)] public decimal Burden { get; set; }
    [CramField(15)] public decimal OvertimeHours { get; set; }
    [CramField(16)] public decimal LaborAmount { get; set; }
    [CramField(17, ForeignTable = typeof(PayrollCategory))] public string LaborCategory { get; set; }
    [CramField(18)] public string LaborType { get; set; }
    [CramField(19, ForeignTable = typeof(JobClass))] public string JobClassId { get; set; }
    [CramField(20)] public string FixedAutoOT { get; set; }
    [CramField(21)] public string TimeIn { get; set; }
    [CramField(22)] public string TimeOut { get; set; }
    [CramField(23)] public string Remark { get; set; }
    [CramField(24)] public decimal MachineRate { get; set; }
    [CramField(25)] public decimal MachineAmount { get; set; }
  }
}
