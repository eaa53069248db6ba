/*
 * Declares the address lookup feature: one async geocoding call plus a static descriptor with
 * AllowMultiple left false.
 */
using CalvaTra.DataModels.Addresses.Lookup;
using System.Threading.Tasks;

namespace CalvaTra.Server.Features.AddressLookup;

public interface IAddressLookupService : IFeature
{
    /// <summary>
    /// Both inputs default to null, either a raw string or an already parsed address.
    /// </summary>
    Task<Address> GetLocationAsync(string address = null, DataModels.Addresses.Address parsed = null);

    public static IFeatureDescriptor FeatureDescriptor => 
        new FeatureDescriptor("address.lookup", "Address Lookup", 
            "Verifies and geocodes addresses.", "Geolocation Provider");
}
