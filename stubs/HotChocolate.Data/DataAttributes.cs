// Stand-in for HotChocolate.Data (the package's filtering, sorting, projection and first-or-default with
// HotChocolate 12's argument shapes is not served for HotChocolate 15): the field attributes. Each adds its
// middleware in declaration order (HotChocolate composes attributes by line, outermost first), so
// [UsePaging] [UseProjection] [UseFiltering] [UseSorting] run as in HotChocolate 12. Fields whose result is no list
// are left alone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using HotChocolate.Data.Filters;
using HotChocolate.Data.Projections;
using HotChocolate.Data.Sorting;
using HotChocolate.Language;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;

namespace HotChocolate.Data
{
    /// <summary>Adds `where: &lt;Type&gt;FilterInput` and applies it to the field's IQueryable/list.</summary>
    public sealed class UseFilteringAttribute : ObjectFieldDescriptorAttribute
    {
        /// <summary>
        /// HotChocolate's attribute also takes an optional filter type; this one has only the
        /// order, so the argument is always FilterInputType of the element type.
        /// </summary>
        public UseFilteringAttribute([CallerLineNumber] int order = 0) => Order = order;

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type elementType = ElementType.Of(member);
            if (elementType == null || !Members.IsObject(elementType)) return;
            DataConventions.Require(context, DataConventions.Filtering, "UseFiltering", "AddFiltering");
            descriptor.Argument("where", a => a.Type(typeof(FilterInputType<>).MakeGenericType(elementType)));
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                IValueNode where = ctx.ArgumentLiteral<IValueNode>("where");
                IQueryable source = where is ObjectValueNode ? ElementType.AsQueryable(ctx.Result, elementType) : null;
                if (source != null)
                    ctx.Result = QueryableFilter.Apply(source, (ObjectFilterInputType)ctx.Selection.Field.Arguments["where"].Type.NamedType(), where);
            });
        }
    }

    /// <summary>Adds `order: [&lt;Type&gt;SortInput!]` and applies it to the field's IQueryable/list.</summary>
    public sealed class UseSortingAttribute : ObjectFieldDescriptorAttribute
    {
        /// <summary>
        /// HotChocolate's attribute also takes an optional sort type; this one has only the order,
        /// so the argument is always a list of SortInputType of the element type.
        /// </summary>
        public UseSortingAttribute([CallerLineNumber] int order = 0) => Order = order;

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type elementType = ElementType.Of(member);
            if (elementType == null || !Members.IsObject(elementType)) return;
            DataConventions.Require(context, DataConventions.Sorting, "UseSorting", "AddSorting");
            descriptor.Argument("order", a => a.Type(typeof(ListType<>).MakeGenericType(typeof(NonNullType<>).MakeGenericType(typeof(SortInputType<>).MakeGenericType(elementType)))));
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                IValueNode order = ctx.ArgumentLiteral<IValueNode>("order");
                IQueryable source = order is ListValueNode || order is ObjectValueNode ? ElementType.AsQueryable(ctx.Result, elementType) : null;
                if (source != null)
                    ctx.Result = QueryableSort.Apply(source, (ObjectSortInputType)ctx.Selection.Field.Arguments["order"].Type.NamedType(), order);
            });
        }
    }

    /// <summary>Selects only the requested members (and the [IsProjected(true)] ones) from the field's IQueryable.</summary>
    public sealed class UseProjectionAttribute : ObjectFieldDescriptorAttribute
    {
        public UseProjectionAttribute([CallerLineNumber] int order = 0) => Order = order;

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type elementType = ElementType.Of(member);
            if (elementType == null || !Members.IsObject(elementType)) return;
            DataConventions.Require(context, DataConventions.Projections, "UseProjection", "AddProjections");
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                IQueryable source = ElementType.AsQueryable(ctx.Result, elementType);
                if (source != null)
                    ctx.Result = QueryableProjection.Apply(source, elementType, ctx);
            });
        }
    }

    /// <summary>Turns a list field into a single-object field that returns the first element or null.</summary>
    public sealed class UseFirstOrDefaultAttribute : ObjectFieldDescriptorAttribute
    {
        private static readonly MethodInfo first = typeof(UseFirstOrDefaultAttribute).GetMethod(nameof(FirstAsync), BindingFlags.NonPublic | BindingFlags.Static);

        public UseFirstOrDefaultAttribute([CallerLineNumber] int order = 0) => Order = order;

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type elementType = ElementType.Of(member);
            if (elementType == null) return;
            descriptor.Extend().OnBeforeCreate((c, d) => d.Type = c.TypeInspector.GetTypeRef(elementType, TypeContext.Output));
            MethodInfo firstOfElement = first.MakeGenericMethod(elementType);
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                ctx.Result = await (Task<object>)firstOfElement.Invoke(null, new[] { ctx.Result });
            });
        }

        private static async Task<object> FirstAsync<T>(object result)
        {
            if (result is IQueryable<T> queryable)
            {
                queryable = queryable.Take(1);
                if (queryable is IAsyncEnumerable<T> asyncEnumerable)
                {
                    await foreach (T item in asyncEnumerable)
                        return item;
                    return null;
                }
                return queryable.FirstOrDefault();
            }
            return result is IEnumerable<T> enumerable ? enumerable.FirstOrDefault() : result;
        }
    }
}
