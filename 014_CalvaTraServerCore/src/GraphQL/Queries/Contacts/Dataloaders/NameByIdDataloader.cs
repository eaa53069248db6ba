/*
 * Resolves Name records by id in batches: GreenDonut gathers the keys requested during one GraphQL
 * execution and LoadBatchAsync fetches all of them from the company database in one query.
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
    public class NameByIdDataloader : AbstractBatchDataLoader<string, Name>
    {
        public NameByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {

        }

        protected override async Task<IReadOnlyDictionary<string, Name>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // Rows are read without tracking and keyed by Id, and any requested id without a row
            // is missing from the result.
            List<Name> results = await this.factory.CreateDbContext().Name.AsNoTracking().Where(n => keys.Contains(n.Id)).ToListAsync(cancellationToken);
            return results.ToDictionary(n => n.Id);
        }
    }
}
