/*
 * Picks the lookup query text: a non-empty raw string wins; otherwise one is built from the parsed
 * address, or null when both are missing.
 */
using CalvaTra.DataModels.Addresses;

namespace CalvaTra.Server.Integrations.AddressLookup
{
	public static class Helpers
	{
		public static string ResolveAddress(string address = null, Address parsed = null)
		{
			if (string.IsNullOrEmpty(address))
			{
				if (parsed != null)
				{
					// Gives "Line1, City, State Id", with the zip code's Id as the postal code.
					return parsed.Line1 + ", " + parsed.ZipCode.City + ", " + parsed.ZipCode.State + " " + parsed.ZipCode.Id;
				}

				return null;
			}

			return address;
		}
	}
}
