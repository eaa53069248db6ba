/*
 * Batch loader that turns every shipment Id requested in a batch into one query and returns the
 * found shipments keyed by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.Server.Core.Services;
using GreenDonut;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Queries.DataLoaders
{
    public class GetShipmentByIdDataLoader : AbstractBatchDataLoader<string, Shipment>
    {
        public GetShipmentByIdDataLoader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Shipment>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // Ids with no matching row get no entry in the dictionary, and ToDictionary throws if
            // two rows share an Id.
            var shipments = await factory.CreateDbContext().Shipments.Where(s => keys.Contains(s.Id)).ToListAsync(cancellationToken);

            return shipments.ToDictionary(s => s.Id);
        }
    }
}
