/*
 * Loads salespeople by id in batches, turning the separate lookups made while resolving one
 * GraphQL request into one query against the company database. GreenDonut supplies the collected
 * keys to LoadBatchAsync each time a batch is dispatched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data;
using CalvaTra.Server.Data.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders
{
    public class SalespersonByIdDataloader : AbstractBatchDataLoader<string, Salesperson>
    {
        public SalespersonByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {

        }

        protected override async Task<IReadOnlyDictionary<string, Salesperson>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // One IN query covers every key, AsNoTracking avoids tracking rows that are only read,
            // and ids that match nothing are absent from the dictionary.
            List<Salesperson> results = await this.factory.CreateDbContext().Salesperson.AsNoTracking().Where(s => keys.Contains(s.Id)).ToListAsync(cancellationToken);
            return results.ToDictionary(s => s.Id);
        }
    }
}
