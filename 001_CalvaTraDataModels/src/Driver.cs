/*
 * Named driver record that adds a phone number to its base fields.
 */
namespace CalvaTra.DataModels
{
    public class Driver : BaseNamedModel
    {
        public string PhoneNumber { get; set; }
    }
}
