/*
 * Groups employee lookups by id from many resolvers into one batch, so that each GraphQL execution
 * queries the company database once per batch instead of once per employee. LoadBatchAsync runs
 * for every batch GreenDonut gathers.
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
    public class EmployeeByIdDataloader : AbstractBatchDataLoader<string, Employee>
    {
        public EmployeeByIdDataloader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {

        }

        protected override async Task<IReadOnlyDictionary<string, Employee>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // The keys are matched in one query without change tracking, and employees that are
            // not found get no dictionary entry.
            List<Employee> results = await this.factory.CreateDbContext().Employee.AsNoTracking().Where(e => keys.Contains(e.Id)).ToListAsync(cancellationToken);
            return results.ToDictionary(e => e.Id);
        }
    }
}
