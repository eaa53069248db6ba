/*
 * A zone lookup row mapped by CramTable with six numbered fields: zips, zone and country as
 * strings, then weight and report as long.
 */
namespace CalvaTra.DataModels.Shipping
{
  [CramTable("\"")]
  public class ShippingZone
  {
    [CramField(0)]public string StartZip { get; set; }
    [CramField(1)]public string EndZip { get; set; }
    [CramField(2)]public string Zone { get; set; }
    [CramField(3)]public string Country { get; set; }
    [CramField(4)]public long MaximumWeight { get; set; }
    [CramField(5)]public long Report { get; set; }
  }
}
