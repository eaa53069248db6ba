// Stand-in for HotChocolate.Data (the package's filtering, sorting and projection with HotChocolate 12's argument
// shapes is not served for HotChocolate 15): AddFiltering/AddSorting/AddProjections switch the features on for a
// schema; as in HotChocolate 12, a field attribute on a schema without them fails the schema build.
using System;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Execution.Configuration;
using HotChocolate.Types.Descriptors;

namespace HotChocolate.Data
{
    internal static class DataConventions
    {
        public const string Filtering = "HotChocolate.Data.Filtering";
        public const string Sorting = "HotChocolate.Data.Sorting";
        public const string Projections = "HotChocolate.Data.Projections";

        public static void Require(IDescriptorContext context, string key, string attribute, string method)
        {
            if (!context.ContextData.ContainsKey(key))
                throw new SchemaException(SchemaErrorBuilder.New()
                    .SetMessage($"[{attribute}] needs the schema to be set up with {method}().")
                    .Build());
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class HotChocolateDataRequestExecutorBuilderExtensions
    {
        public static IRequestExecutorBuilder AddFiltering(this IRequestExecutorBuilder builder) =>
            builder.SetContextData(DataConventions.Filtering, true);

        public static IRequestExecutorBuilder AddSorting(this IRequestExecutorBuilder builder) =>
            builder.SetContextData(DataConventions.Sorting, true);

        public static IRequestExecutorBuilder AddProjections(this IRequestExecutorBuilder builder) =>
            builder.SetContextData(DataConventions.Projections, true);
    }
}
