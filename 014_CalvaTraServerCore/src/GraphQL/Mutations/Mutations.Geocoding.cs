using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using HotChocolate;
using HotChocolate.Authorization;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
    public partial class Mutations
    {
        /// <summary>
        /// Geocodes the customer.
        /// </summary>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="factory">The factory.</param>
        /// <param name="geocodingService">The geocoding service.</param>
        /// <returns></returns>
        public async Task<Customer> CustomerGeocode(
            string customerId,
            [Service] CompanyDbFactory factory,
            [Service] GeocodingService geocodingService)
        {
            // Create instance of company db context.
            CompanyDbContext context = factory.CreateDbContext();

            // Get the customer.
            Customer customer = await context.Customer
                .Include(c => c.ZipCode) // Include zip code in returned data.
                .FirstOrDefaultAsync(c => c.Id == customerId);

            // Geocode the customer.
            await geocodingService.UpdateCustomerGeocodesAsync(customer);

            // Return the same customer as any passed in graphql query will be included.
            return customer;
        }

        /// <summary>
        /// Geocodes the name.
        /// </summary>
        /// <param name="nameId">The name identifier.</param>
        /// <param name="factory">The factory.</param>
        /// <param name="geocodingService">The geocoding service.</param>
        /// <returns></returns>
        public async Task<Name> NameGeocode(
            string nameId,
            [Service] CompanyDbFactory factory,
            [Service] GeocodingService geocodingService)
        {
            // Create instance of company db context.
            CompanyDbContext context = factory.CreateDbContext();

            // Get the name.
            Name name = await context.Name
                .Include(c => c.ZipCode) // Include zip code in returned data.
                .FirstOrDefaultAsync(c => c.Id == nameId);

            // Geocode the name.
            await geocodingService.UpdateNameGeocodesAsync(name);

            // Return the same name as any passed in graphql query will be included.
            return name;
        }

    }
}
