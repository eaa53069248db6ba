/*
 * A named vehicle with VIN, year, make, model and color; Year is an int that is 0 when unset.
 */
namespace CalvaTra.DataModels.Trucking
{
  public class Vehicle : BaseNamedModel
  {
    public string VIN { get; set; }
    public int Year { get; set; }
    public string Make { get; set; }
    public string Model { get; set; }
    public string Color { get; set; }
  }
}
