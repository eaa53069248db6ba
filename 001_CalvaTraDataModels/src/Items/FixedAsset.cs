/*
 * Declares the FixedAsset record under table key "9": a flat class with no detail type, whose
 * fourteen properties carry CramField numbers 0 to 13 in declaration order.
 */
using System;
using System.ComponentModel;
using HotChocolate;

namespace CalvaTra.DataModels.Items
{
  /// <summary>
  /// This class represents a FixedAsset.
  /// </summary>
  [CramTable("9")]
  public class FixedAsset
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public string Description { get; set; }

    /// <summary>
    /// BuyDate and SellDate are nullable, so an unset date is null, while the decimal amounts
    /// default to zero and cannot express absence.
    /// </summary>
    [CramField(2)]
    public DateTime? BuyDate { get; set; }

    [CramField(3)]
    public decimal Cost { get; set; }

    [CramField(4)]
    public string DepreciationCode { get; set; }

    [CramField(5)]
    public string NewOrUsed { get; set; }

    /// <summary>
    /// Reduction1 to Reduction3 sit at consecutive numbers 6 to 8, so Reduction n is field 5 + n.
    /// </summary>
    [CramField(6)]
    public decimal Reduction1 { get; set; }

    [CramField(7)]
    public decimal Reduction2 { get; set; }

    [CramField(8)]
    public decimal Reduction3 { get; set; }

    [CramField(9)]
    public DateTime? SellDate { get; set; }

    [CramField(10)]
    public decimal Amount { get; set; }

    [CramField(11)]
    public decimal PriorYearsDepreciation { get; set; }

    [CramField(12)]
    public decimal PriorYtdDepreciation { get; set; }

    [CramField(13)]
    public decimal CurrentDepreciation { get; set; }
  }
}
