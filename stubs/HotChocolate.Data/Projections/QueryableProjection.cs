// Stand-in for HotChocolate.Data (the package's projection is not served for HotChocolate 15): builds
// `x => new T { A = x.A, Nav = new N { ... }, List = x.List.Select(e => new E { ... }).ToList() }` from the fields the
// request selects (through a connection's nodes/edges.node too), always with the [IsProjected(true)] members, and
// applies it with Queryable.Select so that EF Core loads only those columns and the selected navigations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HotChocolate.Execution.Processing;
using HotChocolate.Resolvers;
using HotChocolate.Types;

namespace HotChocolate.Data.Projections
{
    internal static class QueryableProjection
    {
        private sealed class Node
        {
            public readonly Dictionary<PropertyInfo, Node> Members = new Dictionary<PropertyInfo, Node>();
        }

        public static IQueryable Apply(IQueryable source, Type elementType, IResolverContext context)
        {
            if (!CanCreate(elementType)) return source;
            var root = new Node();
            foreach (ISelection selection in ElementSelections(context, context.Selection, elementType))
                Collect(context, selection, elementType, root);
            ParameterExpression parameter = Expression.Parameter(elementType, "x");
            Expression body = Build(parameter, elementType, root, ElementType.IsInMemory(source));
            return source.Provider.CreateQuery(Expression.Call(typeof(Queryable), nameof(Queryable.Select),
                new[] { elementType, elementType }, source.Expression, Expression.Quote(Expression.Lambda(body, parameter))));
        }

        /// <summary>The selections that stand for one element: the field itself, or a connection's nodes and edges.node.</summary>
        private static IEnumerable<ISelection> ElementSelections(IResolverContext context, ISelection selection, Type elementType)
        {
            if (!(selection.Type.NamedType() is ObjectType type) || selection.SelectionSet == null) yield break;
            if (type.RuntimeType == elementType || elementType.IsAssignableFrom(type.RuntimeType) || !type.Fields.ContainsField("nodes"))
            {
                yield return selection;
                yield break;
            }
            foreach (ISelection child in context.GetSelections(type, selection))
            {
                if (child.Field.Name == "nodes") yield return child;
                if (child.Field.Name == "edges" && child.Type.NamedType() is ObjectType edge && child.SelectionSet != null)
                    foreach (ISelection node in context.GetSelections(edge, child).Where(s => s.Field.Name == "node"))
                        yield return node;
            }
        }

        private static void Collect(IResolverContext context, ISelection selection, Type type, Node node)
        {
            if (!(selection.Type.NamedType() is ObjectType objectType) || selection.SelectionSet == null) return;
            foreach (ISelection child in context.GetSelections(objectType, selection))
            {
                if (!(child.Field.Member is PropertyInfo member)) continue;
                PropertyInfo property = type.GetProperty(member.Name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite || property.SetMethod?.IsPublic != true) continue;
                if (!node.Members.TryGetValue(property, out Node childNode))
                    node.Members[property] = childNode = child.SelectionSet == null ? null : new Node();
                if (childNode != null)
                    Collect(context, child, Target(property.PropertyType), childNode);
            }
        }

        private static Type Target(Type type) => Members.Shape(type) == MemberShape.List ? ElementType.OfSequence(type) : type;

        private static bool CanCreate(Type type) =>
            type.IsClass && !type.IsAbstract && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null;

        private static Expression Build(Expression source, Type type, Node node, bool inMemory)
        {
            var members = new Dictionary<PropertyInfo, Node>(node.Members);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanWrite && property.GetCustomAttribute<IsProjectedAttribute>(true)?.Projected == true && !members.ContainsKey(property))
                    members[property] = null;

            var bindings = new List<MemberBinding>();
            foreach (KeyValuePair<PropertyInfo, Node> member in members)
            {
                Expression value = Expression.Property(source, member.Key);
                if (member.Value != null)
                    value = Nested(value, member.Key.PropertyType, member.Value, inMemory);
                bindings.Add(Expression.Bind(member.Key, value));
            }
            return Expression.MemberInit(Expression.New(type), bindings);
        }

        /// <summary>A navigation's selected members; a list navigation as Select(...).ToList().</summary>
        private static Expression Nested(Expression value, Type type, Node node, bool inMemory)
        {
            Type element = ElementType.OfSequence(type);
            if (element != null && Members.Shape(type) == MemberShape.List)
            {
                if (!CanCreate(element)) return value;
                ParameterExpression parameter = Expression.Parameter(element, "e");
                Expression select = Expression.Call(typeof(Enumerable), nameof(Enumerable.Select), new[] { element, element }, value,
                    Expression.Lambda(Build(parameter, element, node, inMemory), parameter));
                Expression list = Expression.Call(typeof(Enumerable), nameof(Enumerable.ToList), new[] { element }, select);
                if (!type.IsAssignableFrom(list.Type)) return value;
                return inMemory ? Expression.Condition(Expression.Equal(value, Expression.Constant(null, type)), Expression.Constant(null, type), Expression.Convert(list, type)) : Expression.Convert(list, type);
            }
            if (!CanCreate(type) || Members.Shape(type) != MemberShape.Object) return value;
            return Expression.Condition(Expression.Equal(value, Expression.Constant(null, type)), Expression.Constant(null, type), Build(value, type, node, inMemory));
        }
    }
}
