using CalvaTra.DataModels.Contacts;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Services;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders {

   /// <summary>
   /// Batches customer lookups by id into one no-tracking query per batch.
   /// </summary>
   public class CustomerByIdDataloader : AbstractBatchDataLoader<string, Customer> {

      public CustomerByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options) {

      }


      /// <summary>
      /// Loads the customers by a list of customerId.
      /// 
      /// Note: If a request is made for loading the customerId that has a blank string.
      /// Then it returns an empty customer.
      /// </summary>
      /// <param name="keys"></param>
      /// <param name="cancellationToken"></param>
      /// <returns></returns>
      protected override async Task<IReadOnlyDictionary<string, Customer>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken) {
         // AsNoTracking keeps the short-lived context from tracking entities that are only read.
         var customerList = await factory.CreateDbContext().Customer.AsNoTracking().Where(d => keys.Contains(d.Id)).ToListAsync(cancellationToken);
         var customers = customerList.ToDictionary(d => d.Id);

         // special case
         if (keys.Contains(string.Empty) && !customers.ContainsKey(string.Empty)) {
            // A blank key requested with no stored match gets an empty Customer in place of a
            // missing entry.
            customers.Add(string.Empty, new Customer { });
         }

         // Ids other than the blank one that match no row stay absent from the result.
         return customers;
      }
   }
}
