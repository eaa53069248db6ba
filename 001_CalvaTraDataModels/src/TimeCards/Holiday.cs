/*
 * A holiday row with two numbered fields, a long Id and a Name.
 */
namespace CalvaTra.DataModels.TimeCards
{
  [CramTable("H")]
  public class Holiday
  {
    [CramField(0)] public long Id { get; set; }
    [CramField(1)] public string Name { get; set; }
  }
}
