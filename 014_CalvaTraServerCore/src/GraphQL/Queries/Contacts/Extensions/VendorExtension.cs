/*
 * Adds related-entity fields to the Vendor GraphQL type. Locations come from an inline group
 * loader that collects the ids of every vendor resolved in the batch and returns each vendor's
 * rows grouped by VendorId. Zip code prefers a navigation already loaded on the parent. The
 * order-from vendor and the remit-to name follow stored ids through id-keyed loaders, and the
 * posted record is batched by vendor id.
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

	[ExtendObjectType(typeof(Vendor))]
	public class VendorExtension {

      /// <summary>
      /// This uses the DataLoader pattern to batch the location lookups of the requested vendors.
      /// </summary>
      /// <param name="vendor"></param>
      /// <param name="context"></param>
      /// <param name="factory"></param>
      /// <returns></returns>
      public Task<Location[]> GetLocations(
        [Parent] Vendor vendor,
        IResolverContext context,
        [Service] CompanyDbFactory factory) {

         return context.GroupDataLoader<string, Location>(async (keys, ct) => {
            var locations = await factory.CreateDbContext().Locations
               .Where(l => keys.Contains(l.VendorId))
               .ToListAsync(ct);

            // ToLookup keeps a vendor's several locations together, one group per VendorId.
            return locations.ToLookup(t => t.VendorId);
         }).LoadAsync(vendor.Id);
      }

      /// <summary>
      /// This uses the DataLoader pattern to batch the zip code lookups of the requested vendors.
      /// </summary>
      /// <param name="vendor"></param>
      /// <param name="loader"></param>
      /// <returns></returns>
      public async Task<ZipCode> GetZipCode([Parent] Vendor vendor, ZipCodeByIdDataloader loader) {
         return vendor.ZipCode ?? (string.IsNullOrWhiteSpace(vendor.ZipCodeId) ? null : await loader.LoadAsync(vendor.ZipCodeId));
		}

      /// <summary>
      /// Resolves the referenced vendor through VendorByIdDataloader; a blank OrderFromVendorId
      /// yields null without a load.
      /// </summary>
      public async Task<Vendor> GetOrderFromVendor([Parent] Vendor vendor, VendorByIdDataloader dataloader) {
         return string.IsNullOrWhiteSpace(vendor.OrderFromVendorId) ? null : await dataloader.LoadAsync(vendor.OrderFromVendorId);
      }

      public async Task<Name> GetRemitToName([Parent] Vendor vendor, NameByIdDataloader dataloader) {
         return string.IsNullOrWhiteSpace(vendor.RemitToNameId) ? null : await dataloader.LoadAsync(vendor.RemitToNameId);
      }

      public Task<VendorPosted> GetVendorPosted([Parent] Vendor vendor, IResolverContext context, [Service] CompanyDbFactory factory) {
         // Unlike the customer resolver, no already-loaded navigation is checked, so each call
         // queues vendor.Id; a vendor with no posted row gets no dictionary entry.
         return context.BatchDataLoader<string, VendorPosted>(async (keys, ct) => {
            var result = await factory.CreateDbContext().VendorPosted.Where(p => keys.Contains(p.Id)).ToListAsync(ct);
            return result.ToDictionary(p => p.Id);
         }).LoadAsync(vendor.Id);
      }
   }
}
