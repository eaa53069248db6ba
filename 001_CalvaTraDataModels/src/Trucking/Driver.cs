/*
 * A named driver that adds a phone number to BaseNamedModel's Id, name and notes.
 */
namespace CalvaTra.DataModels.Trucking
{
  public class Driver : BaseNamedModel
  {
    public string PhoneNumber { get; set; }
  }
}
