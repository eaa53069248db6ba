// Stand-in for HotChocolate.Data (the package's sorting with HotChocolate 12's argument shapes is not served for
// HotChocolate 15): applies the `order` argument with OrderBy/ThenBy, in list order and in field order.
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using HotChocolate.Language;
using HotChocolate.Types;

namespace HotChocolate.Data.Sorting
{
    internal static class QueryableSort
    {
        public static IQueryable Apply(IQueryable source, ObjectSortInputType type, IValueNode value)
        {
            IEnumerable<IValueNode> items = value is ListValueNode list ? list.Items : value is ObjectValueNode ? new[] { value } : new IValueNode[0];
            ParameterExpression parameter = Expression.Parameter(type.EntityType, "x");
            bool inMemory = ElementType.IsInMemory(source);
            bool first = true;
            foreach (ObjectValueNode item in items.OfType<ObjectValueNode>())
            {
                var keys = new List<(Expression Key, bool Descending)>();
                Collect(type, parameter, null, item, inMemory, keys);
                foreach ((Expression key, bool descending) in keys)
                {
                    string method = first
                        ? descending ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy)
                        : descending ? nameof(Queryable.ThenByDescending) : nameof(Queryable.ThenBy);
                    source = source.Provider.CreateQuery(Expression.Call(typeof(Queryable), method, new[] { type.EntityType, key.Type },
                        source.Expression, Expression.Quote(Expression.Lambda(key, parameter))));
                    first = false;
                }
            }
            return source;
        }

        private static void Collect(ObjectSortInputType type, Expression instance, Expression notNull, ObjectValueNode node, bool inMemory,
            List<(Expression, bool)> keys)
        {
            foreach (ObjectFieldNode field in node.Fields)
            {
                Expression member = Expression.Property(instance, type.Properties[field.Name.Value]);
                if (type.Fields[field.Name.Value].Type.NamedType() is ObjectSortInputType nested)
                {
                    if (!(field.Value is ObjectValueNode nestedNode)) continue;
                    Expression check = Expression.NotEqual(member, Expression.Constant(null, member.Type));
                    Collect(nested, member, inMemory ? (notNull == null ? check : Expression.AndAlso(notNull, check)) : null, nestedNode, inMemory, keys);
                    continue;
                }
                if (!(field.Value is EnumValueNode direction)) continue;
                Expression key = notNull == null ? member : Expression.Condition(notNull, member, Expression.Default(member.Type));
                keys.Add((key, direction.Value == nameof(SortOrder.DESC)));
            }
        }
    }
}
