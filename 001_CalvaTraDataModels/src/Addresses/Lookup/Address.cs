/*
 * Address returned by a lookup: house number, street, optional coordinates, a PostalCode with its
 * extension, and the id and AddressLookupOptions value of whatever verified it.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Addresses.Lookup
{
    public class Address
    {
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        /// <summary>
        /// Longitude and Latitude are nullable, so a missing coordinate reads null rather than 0.
        /// </summary>
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string PostalExtension { get; set; }
        public PostalCode PostalCode { get; set; }
        public string VerificationId { get; set; }
        public AddressLookupOptions VerificationProvider { get; set; }
    }
}
