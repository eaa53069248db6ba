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
   /// Adds locations, zip code and posted totals to Name, batched across all names in the request.
   /// </summary>
   [ExtendObjectType(typeof(Name))]
   public class NameExtension {
      /// <summary>
      /// This uses the DataLoader pattern to batch the location lookups of the requested names.
      /// </summary>
      /// <param name="name"></param>
      /// <param name="context"></param>
      /// <param name="factory"></param>
      /// <returns></returns>
      public Task<Location[]> GetLocations(
        [Parent] Name name,
        IResolverContext context,
        [Service] CompanyDbFactory factory) {

         // The batch receives every requested name id and issues one query; names without
         // locations resolve to an empty array.
         return context.GroupDataLoader<string, Location>(async (keys, ct) => {
            var locations = await factory.CreateDbContext().Locations
               .Where(l => keys.Contains(l.NameId))
               .ToListAsync(ct);

            return locations.ToLookup(t => t.NameId);
         }).LoadAsync(name.Id);
      }

      /// <summary>
      /// This uses the DataLoader pattern to batch the zip code lookups of the requested names.
      /// </summary>
      /// <param name="name"></param>
      /// <param name="loader"></param>
      /// <returns></returns>
      public async Task<ZipCode> GetZipCode([Parent] Name name, ZipCodeByIdDataloader loader) {
         // A zip code already on the name is used directly; a blank id gives null instead of a
         // lookup.
         return name.ZipCode ?? (name.ZipCodeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(name.ZipCodeId));
      }

      public Task<NamePosted> GetNamePosted([Parent] Name name, IResolverContext context, [Service] CompanyDbFactory factory) {
         // Names whose id has no posted row are absent from the dictionary, so their key finds no
         // value.
         return context.BatchDataLoader<string, NamePosted>(async (keys, ct) => {
            var result = await factory.CreateDbContext().NamePosted.Where(p => keys.Contains(p.Id)).ToListAsync(ct);
            // Duplicate posted Ids would make ToDictionary throw for the whole batch.
            return result.ToDictionary(p => p.Id);
         }).LoadAsync(name.Id);
      }
   }
}
