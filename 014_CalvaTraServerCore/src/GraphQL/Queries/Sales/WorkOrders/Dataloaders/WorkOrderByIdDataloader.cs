/*
 * Batches work-order lookups by id for GraphQL. All keys requested in one batch are read with a
 * single untracked query against the company database and returned keyed by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.Services;
using GreenDonut;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Queries.Sales.WorkOrders.Dataloaders
{
    public class WorkOrderByIdDataloader : AbstractBatchDataLoader<long, WorkOrder>
    {
        public WorkOrderByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<long, WorkOrder>> LoadBatchAsync(IReadOnlyList<long> keys, CancellationToken cancellationToken)
        {
            // Each batch gets a new context from the factory. A key with no matching row is left
            // out of the dictionary.
            List<WorkOrder> results = await factory.CreateDbContext().WorkOrder.AsNoTracking().Where(w => keys.Contains(w.Id)).ToListAsync(cancellationToken);
            return results.ToDictionary(w => w.Id);
        }
    }
}
