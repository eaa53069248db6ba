using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Features.AddressLookup;
using CalvaTra.Server.Integrations.AddressLookup.Generic;
using CalvaTra.Server.Integrations.AddressLookup.Google;
using CalvaTra.Server.Integrations.AddressLookup.Here;
using CalvaTra.Server.Integrations.AddressLookup.Melissa;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

[assembly: HostingStartup(typeof(CalvaTra.Server.Core.Areas.Contacts.ContactsHostingStartup))]
namespace CalvaTra.Server.Core.Areas.Contacts
{
    /// <summary>
    /// Geocoding of contacts: GeocodingService over the address lookup named by the "AddressLookup" settings
    /// (Provider: google, here, melissa or generic; ApiKey; Url, whose default is the provider's own address).
    /// Without settings the generic lookup is used, the one integration that calls no outside service.
    /// </summary>
    public class ContactsHostingStartup : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) =>
            {
                services.AddTransient<GeocodingService>();
                services.AddScoped<IAddressLookupService>(provider =>
                {
                    var settings = provider.GetRequiredService<IConfiguration>().GetSection("AddressLookup");
                    switch (settings["Provider"]?.ToLowerInvariant())
                    {
                        case "google":
                            return new GoogleAddressLookupService(settings.Get<GoogleAddressLookupConfig>());
                        case "here":
                            return new HereAddressLookupService(settings.Get<HereAddressLookupConfig>());
                        case "melissa":
                            return new MelissaAddressLookupService(settings.Get<MelissaAddressLookupConfig>());
                        default:
                            return new GenericAddressLookupService();
                    }
                });
            });
        }
    }
}
