/*
 * Keeps the Location rows of the company database in step with the street address of a customer,
 * name, vendor or employee. Each Update…GeocodesAsync method opens its own DI scope and
 * CompanyDbContext and clears the entity's links to locations. It then asks the address lookup
 * service for coordinates and either relinks a stored location at the same point or adds a new
 * one, whose postal code row comes from UpdatePostalCodeAsync. Each method ends by saving and
 * calling RemoveOrphanLocationsAsync, which deletes any location no longer linked to any of the
 * four entity kinds.
 */
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Features.AddressLookup;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NetTopologySuite.Geometries;
using System;
using System.Linq;
using System.Threading.Tasks;
using AddressLookupOptions = CalvaTra.DataModels.Addresses.Lookup.AddressLookupOptions;
using LookupAddress = CalvaTra.DataModels.Addresses.Lookup.Address;
using Address = CalvaTra.DataModels.Addresses.Address;
using Location = CalvaTra.DataModels.Contacts.Location;


namespace CalvaTra.Server.Core.Services
{
    public class GeocodingService
    {
        /// <summary>
        /// Used only as a service provider root. Each update creates a scope from it and so gets a
        /// fresh CompanyDbContext, rather than one held for the lifetime of this service.
        /// </summary>
        private readonly IHost host;
        /// <summary>
        /// Turns a one-line address string plus a structured Address into a result carrying
        /// coordinates, street parts, postal code and verification data, or null.
        /// </summary>
        private readonly IAddressLookupService lookupService;

        public GeocodingService(IHost host, IAddressLookupService lookupService)
        {
            this.host = host;
            this.lookupService = lookupService;
        }

        /// <summary>
        /// Relinks the customer's location from its current address. StreetAddress and the ZipCode
        /// navigation are read as given; nothing on the customer itself is changed.
        /// </summary>
        public async Task UpdateCustomerGeocodesAsync(Customer customer)
        {
            // The scope and its context are disposed when the method returns, so entities tracked
            // here must not be used afterwards.
            using var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            // Loads every location linked to this customer and clears the link in memory only; the
            // change reaches the database at the next save on this context.
            async Task DetachCustomerLocationsAsync()
            {
                var locations = await context.Locations.Where(l => l.CustomerId == customer.Id).ToListAsync();
                locations.ForEach(l => l.CustomerId = null);
            }

            // All four parts must be present, including City and State on the navigation. If
            // ZipCode is not loaded the test fails, and the customer simply loses its locations.
            if (!string.IsNullOrEmpty(customer.StreetAddress) && !string.IsNullOrEmpty(customer.ZipCodeId) && !string.IsNullOrEmpty(customer.ZipCode?.City) && !string.IsNullOrEmpty(customer.ZipCode?.State))
            {
                // Clearing first means an address change leaves the old location unlinked, so the
                // final orphan sweep removes it unless another entity still points at it.
                await DetachCustomerLocationsAsync();
                // The query string joins the parts as "street, city state zip", with a comma only
                // after the street.
                var coords = await lookupService.GetLocationAsync(customer.StreetAddress + ", " + customer.ZipCode.City + " " + customer.ZipCode.State + " " + customer.ZipCode.Id, new Address
                {
                    Line1 = customer.StreetAddress,
                    ZipCode = new ZipCode { City = customer.ZipCode.City, State = customer.ZipCode.State, Id = customer.ZipCode.Id },
                });
                // When coords or either ordinate is null, the point searched for is (0, 0).
                // Latitude is placed in the Coordinate's first (X) position.
                var existing = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(
                    new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null && coords.Longitude != null ? coords.Longitude.Value : 0))));

                // A point already linked to this customer was cleared in memory by the detach
                // step, and a tracking query returns that same tracked instance, so it passes the
                // null test. A location owned by another customer is left alone, and a new row is
                // created instead.
                if (existing != null && (existing.CustomerId == customer.Id || existing.CustomerId == null))
                {
                    existing.CustomerId = customer.Id;
                    // With a null lookup result but a stored match at (0, 0), the link is still
                    // set, just without a verification entry.
                    if (coords != null)
                    {
                        existing.Verifications.Add(new Verification { Date = DateTime.Now, Provider = coords.VerificationProvider.ToString(), VerificationId = coords.VerificationId });
                    }
                }
                else if (coords != null)
                {
                    // Initializer expressions run before AddAsync. UpdatePostalCodeAsync, which
                    // saves the context, therefore persists the detach changes above while this
                    // new location is not yet tracked. The Point takes latitude as X, longitude as
                    // Y and 0 as Z; Coordinates stays null if either ordinate is missing.
                    var toSave = new Location()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        CustomerId = customer.Id,
                        Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                        Street = coords?.Street,
                        HouseNumber = coords?.HouseNumber,
                        PostalCodeId = await UpdatePostalCodeAsync(context, coords),
                        Updated = DateTime.Now,
                        Verifications = new() { new Verification { Date = DateTime.Now, VerificationId = coords.VerificationId, Provider = coords.VerificationProvider.ToString() } }
                    };
                    // Only marks the entity as Added; it is written by the save below.
                    var location = await context.AddAsync(toSave);
                }
            }
            else
            {
                await DetachCustomerLocationsAsync();
            }

            // Writes the detach, relink or insert from above; on the no-address path this is where
            // the cleared links are stored.
            await context.SaveChangesAsync();
            // Runs after the save so the orphan query sees the cleared links; it saves again on
            // its own.
            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Same flow as the customer update but keyed on NameId, except that neither a matched nor
        /// a new location receives a Verification.
        /// </summary>
        public async Task UpdateNameGeocodesAsync(Name name)
        {
            using var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            async Task DetachNameLocationsAsync()
            {
                var locations = await context.Locations.Where(l => l.NameId == name.Id).ToListAsync();
                locations.ForEach(l => l.NameId = null);
            }

            if (!string.IsNullOrEmpty(name.StreetAddress) && !string.IsNullOrEmpty(name.ZipCodeId) && !string.IsNullOrEmpty(name.ZipCode?.City) && !string.IsNullOrEmpty(name.ZipCode?.State))
            {
                await DetachNameLocationsAsync();
                var coords = await lookupService.GetLocationAsync(name.StreetAddress + ", " + name.ZipCode.City + " " + name.ZipCode.State + " " + name.ZipCode.Id, new Address
                {
                    Line1 = name.StreetAddress,
                    ZipCode = new ZipCode { City = name.ZipCode.City, State = name.ZipCode.State, Id = name.ZipCode.Id },
                });
                var existing = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(
                    new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null && coords.Longitude != null ? coords.Longitude.Value : 0))));

                if (existing != null && (existing.NameId == name.Id || existing.NameId == null))
                {
                    existing.NameId = name.Id;
                }
                else if (coords != null)
                {
                    var toSave = new Location()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        NameId = name.Id,
                        Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                        Street = coords?.Street,
                        HouseNumber = coords?.HouseNumber,
                        Updated = DateTime.Now,
                        PostalCodeId = await UpdatePostalCodeAsync(context, coords),
                    };
                    var location = await context.AddAsync(toSave);
                }
            }
            else
            {
                await DetachNameLocationsAsync();
            }

            await context.SaveChangesAsync();
            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Same flow as the customer update but keyed on VendorId, with no verification records
        /// added to locations.
        /// </summary>
        public async Task UpdateVendorGeocodesAsync(Vendor vendor)
        {
            using var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            async Task DetachVendorLocationsAsync()
            {
                var locations = await context.Locations.Where(l => l.VendorId == vendor.Id).ToListAsync();
                locations.ForEach(l => l.VendorId = null);
            }

            if (!string.IsNullOrEmpty(vendor.StreetAddress) && !string.IsNullOrEmpty(vendor.ZipCodeId) && !string.IsNullOrEmpty(vendor.ZipCode?.City) && !string.IsNullOrEmpty(vendor.ZipCode?.State))
            {
                await DetachVendorLocationsAsync();
                var coords = await lookupService.GetLocationAsync(vendor.StreetAddress + ", " + vendor.ZipCode.City + " " + vendor.ZipCode.State + " " + vendor.ZipCode.Id, new Address
                {
                    Line1 = vendor.StreetAddress,
                    ZipCode = new ZipCode { City = vendor.ZipCode.City, State = vendor.ZipCode.State, Id = vendor.ZipCode.Id },
                });
                var existing = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(
                    new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null && coords.Longitude != null ? coords.Longitude.Value : 0))));

                // As in the other updates, a location held by a different vendor is not taken
                // over; a separate row at the same point is added.
                if (existing != null && (existing.VendorId == vendor.Id || existing.VendorId == null))
                {
                    existing.VendorId = vendor.Id;
                }
                else if (coords != null)
                {
                    var toSave = new Location()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        VendorId = vendor.Id,
                        Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                        Street = coords?.Street,
                        HouseNumber = coords?.HouseNumber,
                        Updated = DateTime.Now,
                        PostalCodeId = await UpdatePostalCodeAsync(context, coords),
                    };
                    var location = await context.AddAsync(toSave);
                }
            }
            else
            {
                await DetachVendorLocationsAsync();
            }

            await context.SaveChangesAsync();
            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Same flow as the customer update but keyed on EmployeeId, with no verification records
        /// added to locations.
        /// </summary>
        public async Task UpdateEmployeeGeocodesAsync(Employee employee)
        {
            using var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            async Task DetachEmployeeLocationsAsync()
            {
                var locations = await context.Locations.Where(l => l.EmployeeId == employee.Id).ToListAsync();
                locations.ForEach(l => l.EmployeeId = null);
            }

            if (!string.IsNullOrEmpty(employee.StreetAddress) && !string.IsNullOrEmpty(employee.ZipCodeId) && !string.IsNullOrEmpty(employee.ZipCode?.City) && !string.IsNullOrEmpty(employee.ZipCode?.State))
            {
                // Runs before the lookup, so if the lookup returns null and nothing matches at (0,
                // 0), the employee ends up with no linked location after the final save.
                await DetachEmployeeLocationsAsync();
                
                var coords = await lookupService.GetLocationAsync(employee.StreetAddress + ", " + employee.ZipCode.City + " " + employee.ZipCode.State + " " + employee.ZipCode.Id, new Address
                {
                    Line1 = employee.StreetAddress,
                    ZipCode = new ZipCode { City = employee.ZipCode.City, State = employee.ZipCode.State, Id = employee.ZipCode.Id },
                });
                var existing = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(
                    new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null && coords.Longitude != null ? coords.Longitude.Value : 0))));

                if (existing != null && (existing.EmployeeId == employee.Id || existing.EmployeeId == null))
                {
                    existing.EmployeeId = employee.Id;
                }
                else if (coords != null)
                {
                    var toSave = new Location()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        EmployeeId = employee.Id,
                        Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                        Street = coords?.Street,
                        HouseNumber = coords?.HouseNumber,
                        Updated = DateTime.Now,
                        PostalCodeId = await UpdatePostalCodeAsync(context, coords),
                    };
                    var location = await context.AddAsync(toSave);
                }
            }
            else
            {
                await DetachEmployeeLocationsAsync();
            }

            await context.SaveChangesAsync();
            await RemoveOrphanLocationsAsync(context);
        }


        /// <summary>
        /// Returns the Id of the postal code row matching the lookup result's state, code and city,
        /// creating that row when it is absent. Both branches save the context, so any pending
        /// changes from the caller are written here too.
        /// </summary>
        public async Task<int> UpdatePostalCodeAsync(CompanyDbContext context, LookupAddress address)
        {
            // A match needs all three fields equal; a row differing only in Area or Country still
            // counts as the same postal code.
            var existing = await context.PostalCodes.Where(c => c.State == address.PostalCode.State).Where(c => c.Code == address.PostalCode.Code).Where(c => c.City == address.PostalCode.City).FirstOrDefaultAsync();
            if (existing != null)
            {
                // Unset means no provider is recorded for the result, so no verification is
                // logged; the Id is returned either way.
                if (address.VerificationProvider != AddressLookupOptions.Unset)
                {
                    existing.Verifications.Add(new Verification { Date = DateTime.Now, Provider = address.VerificationProvider.ToString(), VerificationId = address.VerificationId });
                    await context.SaveChangesAsync();
                }
                return existing.Id;
            }
            else
            {
                // The new row gets a verification even when the provider is Unset, in which case
                // the enum name "Unset" is stored as the provider.
                var postalCode = await context.PostalCodes.AddAsync(new PostalCode
                {
                    Added = DateTime.Now,
                    Area = address.PostalCode.Area,
                    City = address.PostalCode.City,
                    Country = address.PostalCode.Country,
                    Code = address.PostalCode.Code,
                    State = address.PostalCode.State,
                    Updated = DateTime.Now,
                    Verifications = new() { new Verification { Date = DateTime.Now, VerificationId = address.VerificationId, Provider = address.VerificationProvider.ToString() } }
                });
                // The key read on the next line is only final once the insert has been saved.
                await context.SaveChangesAsync();
                return postalCode.Entity.Id;
            }
        }

        /// <summary>
        /// Deletes every location whose four owner keys are all null, across the whole table rather
        /// than only the rows the caller touched.
        /// </summary>
        public async Task RemoveOrphanLocationsAsync(CompanyDbContext context)
        {

            var orphans = context.Locations.Where(l => l.CustomerId == null && l.EmployeeId == null && l.NameId == null && l.VendorId == null);
            // RemoveRange enumerates the query, loading the orphans into the context before
            // marking them deleted.
            context.Locations.RemoveRange(orphans);
            await context.SaveChangesAsync();
        }


    }
}
