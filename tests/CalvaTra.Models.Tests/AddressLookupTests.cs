/*
 * Checks address lookup helpers and services: the choice between free-form text and a parsed
 * address, the generic service's house-number split, and the named arguments kept by the
 * integration descriptors.
 */
using System.Threading.Tasks;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Integrations.AddressLookup;
using CalvaTra.Server.Integrations.AddressLookup.Generic;
using CalvaTra.Server.Integrations.AddressLookup.Google;
using Xunit;
using Address = CalvaTra.DataModels.Addresses.Address;

namespace CalvaTra.Models.Tests
{
    public class AddressLookupTests
    {
        /// <summary>
        /// A new Address is built on each call, so no test can change another's input.
        /// </summary>
        private static Address Parsed() => new Address
        {
            Line1 = "12 Oak St",
            ZipCode = new ZipCode { Id = "62701", City = "Springfield", State = "IL", Country = "US", County = "Sangamon" }
        };

        [Fact]
        public void ResolveAddressPrefersTheFreeFormText()
        {
            // Non-empty free-form text is returned as it is. An empty string falls back to the
            // parsed address formatted as "Line1, City, State Zip". With no arguments, the result
            // is null.
            Assert.Equal("1 Main St, Peoria IL", Helpers.ResolveAddress("1 Main St, Peoria IL", Parsed()));
            Assert.Equal("12 Oak St, Springfield, IL 62701", Helpers.ResolveAddress("", Parsed()));
            Assert.Null(Helpers.ResolveAddress());
        }

        [Fact]
        public async Task GenericLookupSplitsHouseNumberAndStreet()
        {
            // From Line1 "12 Oak St", the leading number becomes HouseNumber and the rest the
            // street. The zip Id maps to Code and the county to Area, and there is no latitude and
            // no verification provider.
            var result = await new GenericAddressLookupService().GetLocationAsync(parsed: Parsed());

            Assert.Equal("12", result.HouseNumber);
            Assert.Equal("Oak St", result.Street);
            Assert.Equal("62701", result.PostalCode.Code);
            Assert.Equal("Sangamon", result.PostalCode.Area);
            Assert.Null(result.Latitude);
            Assert.Equal(AddressLookupOptions.Unset, result.VerificationProvider);
        }

        [Fact]
        public void DescriptorsKeepTheirNamedArguments()
        {
            var generic = GenericAddressLookupService.IntegrationDescriptor;
            // The cast to the Integrations descriptor type exposes RequiresConfiguration,
            // ConfigurationType and Icon for the checks below.
            var google = (Server.Integrations.IntegrationDescriptor)GoogleAddressLookupService.IntegrationDescriptor;

            Assert.Equal(typeof(GenericAddressLookupService), generic.Type);
            Assert.True(((Server.Integrations.IntegrationDescriptor)generic).RequiresConfiguration);
            Assert.False(google.RequiresConfiguration);
            Assert.Equal(typeof(GoogleAddressLookupConfig), google.ConfigurationType);
            Assert.Equal("/images/integrations/google_maps.png", google.Icon);
        }
    }
}
