using CalvaTra.Server.Core.Services;
using GreenDonut;

namespace CalvaTra.Server.Core.GraphQL
{
    /// <summary>
    /// Base of the by-id DataLoaders: a batch loader that reads from the company database of the request.
    /// </summary>
    public abstract class AbstractBatchDataLoader<TKey, TValue> : BatchDataLoader<TKey, TValue>
        where TKey : notnull
    {
        protected readonly CompanyDbFactory factory;

        protected AbstractBatchDataLoader(CompanyDbFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null)
            : base(batchScheduler, options ?? new DataLoaderOptions())
        {
            this.factory = factory;
        }
    }
}
