/*
 * Builds a lookup address only from an already parsed address, with no external call: the first
 * space-separated token of Line1 becomes the house number, the rest the street, and the zip code
 * fields are copied into PostalCode.
 */
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.AddressLookup;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using Address = CalvaTra.DataModels.Addresses.Lookup.Address;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Integrations.AddressLookup.Generic;

public class GenericAddressLookupService : IAddressLookupService
{
    public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;

    public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
        "generic",
        "Generic Address Lookup",
        description: "Simply returns the address in a formatted string.",
		image: null,
		configurationType: typeof(object),
		implementationType: typeof(GenericAddressLookupService),
		requiresConfiguration: true
	);

	public async Task<Address> GetLocationAsync(string address = null, DataModels.Addresses.Address parsed = null)
    {
        // With a null parsed address the split runs on an empty string and yields one empty token,
        // so First() and the range below do not fail.
        var values = (parsed?.Line1 ?? "").Split(" ");

        // Example: Line1 "12 Main St" splits into ["12","Main","St"], giving HouseNumber "12" and
        // Street "Main St"; a single-token line gives an empty Street.
        return new Address()
        {
            HouseNumber = values.First(),
            Street = string.Join(" ", values[1..]),
            PostalCode = new PostalCode()
            {
                Code = parsed?.ZipCode.Id,
                City = parsed?.ZipCode.City,
                Country = parsed?.ZipCode.Country,
                Area = parsed?.ZipCode.County,
                State = parsed?.ZipCode.State,
            }
        };
    }
}
