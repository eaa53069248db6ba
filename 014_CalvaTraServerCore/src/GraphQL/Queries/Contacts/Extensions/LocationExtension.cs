/*
 * Resolves the customer, employee, vendor and name a Location points to, each through its own
 * batching data loader keyed by the stored foreign id.
 */
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.Server.Core.Controllers;
using CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Extensions {

   [ExtendObjectType(typeof(Location))]
   public class LocationExtension {

      /// <summary>
      /// An id that fails the IsNullOrWhitespace check resolves to null before the loader is
      /// called; CustomerByIdDataloader would answer an empty-string key with a blank Customer
      /// rather than null.
      /// </summary>
      public async Task<Customer> GetCustomer([Parent] Location location, CustomerByIdDataloader loader) {
         return location.CustomerId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.CustomerId);
      }

      public async Task<Employee> GetEmployee([Parent] Location location, EmployeeByIdDataloader loader) {
         return location.EmployeeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.EmployeeId);
      }

      public async Task<Vendor> GetVendor([Parent] Location location, VendorByIdDataloader loader) {
         return location.VendorId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.VendorId);
      }

      public async Task<Name> GetName([Parent] Location location, NameByIdDataloader loader) {
         return location.NameId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.NameId);
      }
   }
}
