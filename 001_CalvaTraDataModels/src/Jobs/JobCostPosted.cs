/*
 * Declares the JobCostPosted record under table key "!-"; numbering starts at 0 with Date. Fields
 * 1 to 30 hold ten categories as month-to-date, prior-month and job-to-date triples, and fields 31
 * to 39 repeat JobCost's nine estimate fields in the same order. Every amount is a nullable
 * decimal.
 */
using System;
using HotChocolate;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a JobCostPosted.
  /// </summary>
  [CramTable("!-")]
  public class JobCostPosted
  {
    /// <summary>
    /// Id is left unnumbered, so Date rather than Id takes field 0, unlike JobCost, where Id is 0.
    /// </summary>
    public string Id { get; set; }

    [CramField(0)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Category k, counted from 0, uses 1 + 3k for MTD, 2 + 3k for PriorMonth and 3 + 3k for JTD;
    /// labor cost is category 3, giving 10, 11 and 12.
    /// </summary>
    [CramField(1)]
    public decimal? MTDHours1 { get; set; }

    [CramField(2)]
    public decimal? PriorMonthHours1 { get; set; }

    [CramField(3)]
    public decimal? JTDHours1 { get; set; }

    [CramField(4)]
    public decimal? MTDHours2 { get; set; }

    [CramField(5)]
    public decimal? PriorMonthHours2 { get; set; }

    [CramField(6)]
    public decimal? JTDHours2 { get; set; }

    [CramField(7)]
    public decimal? MTDHours3 { get; set; }

    [CramField(8)]
    public decimal? PriorMonthHours3 { get; set; }

    [CramField(9)]
    public decimal? JTDHours3 { get; set; }

    [CramField(10)]
    public decimal? MTDLaborCost { get; set; }

    [CramField(11)]
    public decimal? PriorMonthLaborCost { get; set; }

    [CramField(12)]
    public decimal? JTDLaborCost { get; set; }

    [CramField(13)]
    public decimal? MTDSubcontractOrMachine { get; set; }

    [CramField(14)]
    public decimal? PriorMonthSubcontractOrMachine { get; set; }

    [CramField(15)]
    public decimal? JTDSubcontractOrMachine { get; set; }

    [CramField(16)]
    public decimal? MTDMaterialAndRentalQuantity { get; set; }

    [CramField(17)]
    public decimal? PriorMonthMaterialAndRentalQuantity { get; set; }

    [CramField(18)]
    public decimal? JTDMaterialAndRentalQuantity { get; set; }

    [CramField(19)]
    public decimal? MTDMaterialAndRentalCost { get; set; }

    [CramField(20)]
    public decimal? PriorMonthMaterialAndRentalCost { get; set; }

    [CramField(21)]
    public decimal? JTDMaterialAndRentalCost { get; set; }

    [CramField(22)]
    public decimal? MTDSpecialOrderQuantity { get; set; }

    [CramField(23)]
    public decimal? PriorMonthSpecialOrderQuantity { get; set; }

    [CramField(24)]
    public decimal? JTDSpecialOrderQuantity { get; set; }

    [CramField(25)]
    public decimal? MTDSpecialOrderAmount { get; set; }

    [CramField(26)]
    public decimal? PriorMonthSpecialOrderAmount { get; set; }

    [CramField(27)]
    public decimal? JTDSpecialOrderAmount { get; set; }

    /// <summary>
    /// AmountBilled is the tenth category, k = 9, so its triple runs from 28 to 30, the last posted
    /// number.
    /// </summary>
    [CramField(28)]
    public decimal? MTDAmountBilled { get; set; }

    [CramField(29)]
    public decimal? PriorMonthAmountBilled { get; set; }

    [CramField(30)]
    public decimal? JTDAmountBilled { get; set; }

    /// <summary>
    /// Each estimate field is 30 above its JobCost twin: EstLaborCost is 4 there and 34 here, and
    /// EstDirectAmount is 9 there and 39 here.
    /// </summary>
    [CramField(31)]
    public decimal? EstLaborHours1 { get; set; }

    [CramField(32)]
    public decimal? EstLaborHours2 { get; set; }

    [CramField(33)]
    public decimal? EstLaborHours3 { get; set; }

    [CramField(34)]
    public decimal? EstLaborCost { get; set; }

    [CramField(35)]
    public decimal? EstSubContract { get; set; }

    [CramField(36)]
    public decimal? EstMaterialQuantity { get; set; }

    [CramField(37)]
    public decimal? EstMaterialCost { get; set; }

    [CramField(38)]
    public decimal? EstDirectQuantity { get; set; }

    [CramField(39)]
    public decimal? EstDirectAmount { get; set; }
  }
}
