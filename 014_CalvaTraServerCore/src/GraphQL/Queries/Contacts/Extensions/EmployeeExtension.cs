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

	/// <summary>
	/// Adds locations, zip code and posted totals to Employee, batching each kind of lookup across
	/// all requested employees.
	/// </summary>
	[ExtendObjectType(typeof(Employee))]
	public class EmployeeExtension {

      /// <summary>
      /// This uses the DataLoader pattern to batch the location lookups of the requested employees.
      /// </summary>
      /// <param name="employee"></param>
      /// <param name="context"></param>
      /// <param name="factory"></param>
      /// <returns></returns>
      public Task<Location[]> GetLocations(
        [Parent] Employee employee,
        IResolverContext context,
        [Service] CompanyDbFactory factory) {

         // One query fetches locations for every employee key in the batch; the lookup then splits
         // them back out per EmployeeId.
         return context.GroupDataLoader<string, Location>(async (keys, ct) => {
            var locations = await factory.CreateDbContext().Locations
               .Where(l => keys.Contains(l.EmployeeId))
               .ToListAsync(ct);

            return locations.ToLookup(t => t.EmployeeId);
         }).LoadAsync(employee.Id);
      }



      /// <summary>
      /// This uses the DataLoader pattern to batch the zip code lookups of the requested employees.
      /// </summary>
      /// <param name="employee"></param>
      /// <param name="loader"></param>
      /// <returns></returns>
      public async Task<ZipCode> GetZipCode([Parent] Employee employee, ZipCodeByIdDataloader loader) {
         // Prefers the zip code already loaded on the employee and skips the loader for a null or
         // whitespace id.
         return employee.ZipCode ?? (string.IsNullOrWhiteSpace(employee.ZipCodeId) ? null : await loader.LoadAsync(employee.ZipCodeId));
      }


		/// <summary>
		/// Unlike the customer resolver, this always goes through the loader, even when posted data
		/// may already be present.
		/// </summary>
		public Task<EmployeePosted> GetEmployeePosted([Parent] Employee employee, IResolverContext context, [Service] CompanyDbFactory factory) {
			return context.BatchDataLoader<string, EmployeePosted>(async (keys, ct) => {
				var result = await factory.CreateDbContext().EmployeePosted.Where(p => keys.Contains(p.Id)).ToListAsync(ct);
				// ToDictionary throws if two posted rows share an Id, failing the whole batch.
				return result.ToDictionary(p => p.Id);
			}).LoadAsync(employee.Id);
		}

   }
}
