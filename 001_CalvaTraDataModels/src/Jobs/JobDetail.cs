/*
 * Declares JobDetail, the detail type that Job names, whose numbered fields continue Job's
 * sequence from 90 to 109. Id and LineNum carry no number, and Id is a string, like Job.Id.
 */
using System;
using System.Reflection.Metadata;
using HotChocolate;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a JobDetail.
  /// </summary>
  public class JobDetail
  {
    public string Id { get; set; }

    public long LineNum { get; set; }

    /// <summary>
    /// ItemId references Item, and JobClassId at 95 references JobClass, so each line can carry its
    /// own class separate from the job-level JobClassId.
    /// </summary>
    [CramField(90, ForeignTable = typeof(Item))]
    public string ItemId { get; set; }

    [CramField(91)]
    public decimal DaysNeedToSchedule { get; set; }

    [CramField(92)]
    public decimal QuantityOrHours { get; set; }

    [CramField(93)]
    public decimal LaborCost { get; set; }

    [CramField(94)]
    public decimal LaborAmount { get; set; }

    [CramField(95, ForeignTable = typeof(JobClass))]
    public string JobClassId { get; set; }

    [CramField(96)]
    public string Run { get; set; }

    [CramField(97)]
    public DateTime? InDate { get; set; }

    [CramField(98)]
    public DateTime? OutDate { get; set; }

    [CramField(99)]
    public string Spare2 { get; set; }

    /// <summary>
    /// ProjectedDays, RequiredLbs, DeliveredLbs and RemainingTons, at 100 to 103, are int rather
    /// than decimal, so they hold whole numbers only.
    /// </summary>
    [CramField(100)]
    public int ProjectedDays { get; set; }

    [CramField(101)]
    public int RequiredLbs { get; set; }

    [CramField(102)]
    public int DeliveredLbs { get; set; }

    [CramField(103)]
    public int RemainingTons { get; set; }

    [CramField(104)]
    public string Medications { get; set; }

    [CramField(105)]
    public string Additives { get; set; }

    [CramField(106)]
    public string Spare3 { get; set; }

    [CramField(107)]
    public string Spare4 { get; set; }

    [CramField(108)]
    public decimal DeliveredDollars { get; set; }

    [CramField(109)]
    public decimal Spare5 { get; set; }
  }
}
