/*
 * Declares the JobCost record under table key "-", holding an Id at CramField number 0 and nine
 * estimate amounts at 1 to 9. All amounts are nullable decimals, so a missing estimate stays null
 * rather than zero.
 */
using HotChocolate;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a JobCost.
  /// </summary>
  [CramTable("-")]
  public class JobCost
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public decimal? EstLaborHours1 { get; set; }

    [CramField(2)]
    public decimal? EstLaborHours2 { get; set; }

    [CramField(3)]
    public decimal? EstLaborHours3 { get; set; }

    [CramField(4)]
    public decimal? EstLaborCost { get; set; }

    [CramField(5)]
    public decimal? EstSubContract { get; set; }

    [CramField(6)]
    public decimal? EstMaterialQuantity { get; set; }

    [CramField(7)]
    public decimal? EstMaterialCost { get; set; }

    [CramField(8)]
    public decimal? EstDirectQuantity { get; set; }

    [CramField(9)]
    public decimal? EstDirectAmount { get; set; }
  }
}
