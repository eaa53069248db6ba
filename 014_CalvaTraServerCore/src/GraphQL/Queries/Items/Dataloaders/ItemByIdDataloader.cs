/*
 * Loads items by string id in batches for GraphQL: GreenDonut gathers the keys requested during
 * one execution, and a single database query fetches every matching item, returned keyed by id.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Server.Core.GraphQL.Queries.Items.Dataloaders
{
    public class ItemByIdDataloader : AbstractBatchDataLoader<string, Item>
    {
        public ItemByIdDataloader(
            CompanyDbFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Item>> LoadBatchAsync(
            IReadOnlyList<string> keys,
            CancellationToken cancellationToken)
        {
            var dbContext = factory.CreateDbContext();
            // EF Core turns keys.Contains into one IN filter, so twenty requested ids cost one
            // database round trip.
            var result = await dbContext.Item
                .Where(i => keys.Contains(i.Id))
                .ToListAsync(cancellationToken);

            // Ids with no matching row are simply absent from the dictionary.
            return result.ToDictionary(i => i.Id);
        }
    }
}
