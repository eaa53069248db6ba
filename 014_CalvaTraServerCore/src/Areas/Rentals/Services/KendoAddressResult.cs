/*
 * Plain data shape of a customer address: customer code and name, two address lines, town, state,
 * postal code and two phone numbers.
 */
namespace CalvaTra.Server.Core.Areas.Rentals.Services {
public class KendoAddressResult {
    public string CustomerCode { get; set; }
    public string Name { get; set; }
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string Town { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Phone1 { get; set; }
    public string Phone2 { get; set; }
}
}
