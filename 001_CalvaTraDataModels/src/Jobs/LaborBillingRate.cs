/*
 * Declares the LaborBillingRate record under table key "@": a string Id at field 0 and three
 * decimal rates at 1 to 3.
 */
using HotChocolate;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a LaborBillingRate.
  /// </summary>
  [CramTable("@")]
  public class LaborBillingRate
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public decimal Rate1 { get; set; }

    [CramField(2)]
    public decimal Rate2 { get; set; }

    [CramField(3)]
    public decimal Rate3 { get; set; }
  }
}
