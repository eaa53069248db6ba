/*
 * Adds related-entity fields to the Customer GraphQL type, each resolved from the parent Customer.
 * Zip code, customer type and posted record first reuse a navigation already present on the
 * parent. Otherwise they queue the key in a data loader, so sibling customers in one request share
 * one database query. Locations are grouped per customer id through an inline group loader.
 */
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Controllers;
using CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders;
using CalvaTra.Server.Core.Services;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Extensions {

   [ExtendObjectType(typeof(Customer))]
   public class CustomerExtension {

      /// <summary>
      /// This uses the DataLoader pattern to batch the zip code lookups of the requested customers.
      /// </summary>
      /// <param name="customer"></param>
      /// <param name="loader"></param>
      /// <returns></returns>
      public async Task<ZipCode> GetZipCode([Parent] Customer customer, ZipCodeByIdDataloader loader) {
         // A null or whitespace ZipCodeId resolves to null without calling the loader.
         return customer.ZipCode ?? (customer.ZipCodeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(customer.ZipCodeId));
      }

      public async Task<CustomerType> GetCustomerType([Parent] Customer customer, CustomerTypeByIdDataloader loader) {
         if(customer.CustomerType != null) {
            return customer.CustomerType;
         }
         return customer.CustomerTypeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(customer.CustomerTypeId);
      }


      public Task<CustomerPosted> GetCustomerPosted([Parent] Customer customer, IResolverContext context, [Service] CompanyDbFactory factory) {
         if (customer.CustomerPosted != null) {
            return Task.FromResult(customer.CustomerPosted);
         }
         // Keys from all customers resolved in the same batch arrive together; ToDictionary throws
         // if two rows share an Id.
         return context.BatchDataLoader<string, CustomerPosted>(async (keys, ct) => {
            var result = await factory.CreateDbContext().CustomerPosted.Where(p => keys.Contains(p.Id)).ToListAsync(ct);
            return result.ToDictionary(t => t.Id);
         }).LoadAsync(customer.Id);
      }


      public Task<Location[]> GetLocations(
        [Parent] Customer customer,
        IResolverContext context,
        [Service] CompanyDbFactory factory) {

         // One customer can own many locations, so rows are grouped by CustomerId into a lookup
         // rather than a dictionary.
         return context.GroupDataLoader<string, Location>(async (keys, ct) => {
            var locations = await factory.CreateDbContext().Locations
               .Where(l => keys.Contains(l.CustomerId))
               .ToListAsync(ct);

            return locations.ToLookup(t => t.CustomerId);
         }).LoadAsync(customer.Id);
      }

   }
}
