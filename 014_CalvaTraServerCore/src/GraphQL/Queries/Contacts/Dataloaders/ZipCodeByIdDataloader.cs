/*
 * Fetches zip codes by id in batches, collapsing the lookups made across resolvers in one GraphQL
 * execution into one query against the company database. GreenDonut passes each gathered set of
 * keys to LoadBatchAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data;
using CalvaTra.Server.Data.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders
{
    public class ZipCodeByIdDataloader : AbstractBatchDataLoader<string, ZipCode>
    {
        public ZipCodeByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {

        }

        protected override async Task<IReadOnlyDictionary<string, ZipCode>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // The keys form one IN query read without change tracking, and any id that has no zip
            // code row gets no entry in the returned dictionary.
            List<ZipCode> results = await this.factory.CreateDbContext().ZipCode.AsNoTracking().Where(z => keys.Contains(z.Id)).ToListAsync(cancellationToken);
            return results.ToDictionary(z => z.Id);
        }
    }
}
