/*
 * Declares the JobPosted record under table key "!J". Id has no CramField number and Date takes 0.
 * Nine decimals named Unknown1 to Unknown9 take 1 to 9, and twelve string Ptr fields take 10 to
 * 21.
 */
using System;
using HotChocolate;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a JobPosted.
  /// </summary>
  [CramTable("!J")]
  public class JobPosted
  {
    public string Id { get; set; }

    [CramField(0)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Unknown n is field n for n from 1 to 9. These are non-nullable decimals, so an unset value
    /// reads as 0, unlike the nullable amounts in JobCostPosted.
    /// </summary>
    [CramField(1)]
    public decimal Unknown1 { get; set; }

    [CramField(2)]
    public decimal Unknown2 { get; set; }

    [CramField(3)]
    public decimal Unknown3 { get; set; }

    [CramField(4)]
    public decimal Unknown4 { get; set; }

    [CramField(5)]
    public decimal Unknown5 { get; set; }

    [CramField(6)]
    public decimal Unknown6 { get; set; }

    [CramField(7)]
    public decimal Unknown7 { get; set; }

    [CramField(8)]
    public decimal Unknown8 { get; set; }

    [CramField(9)]
    public decimal Unknown9 { get; set; }

    /// <summary>
    /// The Ptr fields are strings, so an unset one is null.
    /// </summary>
    [CramField(10)]
    public string TimeCardPtr { get; set; }

    [CramField(11)]
    public string MaterialSheetPtr { get; set; }

    [CramField(12)]
    public string EstimatePtr1 { get; set; }

    [CramField(13)]
    public string ApPtr { get; set; }

    [CramField(14)]
    public string ArPtr { get; set; }

    [CramField(15)]
    public string PoPtr { get; set; }

    [CramField(16)]
    public string OpenMaterialSheetPtr { get; set; }

    [CramField(17)]
    public string EstimatePtr2 { get; set; }

    [CramField(18)]
    public string FinishJobPtr { get; set; }

    [CramField(19)]
    public string TelephoneLogPtr { get; set; }

    [CramField(20)]
    public string Custom1Ptr { get; set; }

    [CramField(21)]
    public string Custom2Ptr { get; set; }
  }
}
