// Stand-in for HotChocolate.Data (the package's filtering with HotChocolate 12's argument shapes is not served for
// HotChocolate 15): turns the `where` argument into a LINQ predicate and applies it with Queryable.Where, so that
// EF Core runs it in SQL (values go in as parameters); lists run in memory with null checks on navigations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HotChocolate.Language;
using HotChocolate.Types;
using HotChocolate.Utilities;

namespace HotChocolate.Data.Filters
{
    internal static class QueryableFilter
    {
        private static readonly MethodInfo stringContains = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) });
        private static readonly MethodInfo stringStartsWith = typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) });
        private static readonly MethodInfo stringEndsWith = typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) });

        public static IQueryable Apply(IQueryable source, ObjectFilterInputType type, IValueNode value)
        {
            if (!(value is ObjectValueNode node)) return source;
            ParameterExpression parameter = Expression.Parameter(type.EntityType, "x");
            Expression body = Object(type, parameter, node, ElementType.IsInMemory(source));
            if (body == null) return source;
            return source.Provider.CreateQuery(Expression.Call(typeof(Queryable), nameof(Queryable.Where),
                new[] { type.EntityType }, source.Expression, Expression.Quote(Expression.Lambda(body, parameter))));
        }

        private static Expression Object(ObjectFilterInputType type, Expression instance, ObjectValueNode node, bool inMemory)
        {
            var parts = new List<Expression>();
            foreach (ObjectFieldNode field in node.Fields)
            {
                string name = field.Name.Value;
                if (name == "and" || name == "or")
                {
                    parts.Add(Combine(Items(field.Value).OfType<ObjectValueNode>().Select(i => Object(type, instance, i, inMemory)), name == "and"));
                    continue;
                }
                PropertyInfo property = type.Properties[name];
                Expression member = Expression.Property(instance, property);
                Expression condition = Member(type.Fields[name].Type.NamedType(), member, field.Value, inMemory);
                if (condition != null && inMemory && !Members.IsScalar(property.PropertyType))
                    condition = Expression.AndAlso(Expression.NotEqual(member, Expression.Constant(null, member.Type)), condition);
                parts.Add(condition);
            }
            return Combine(parts, true);
        }

        private static Expression Member(INamedType fieldType, Expression member, IValueNode value, bool inMemory)
        {
            if (!(value is ObjectValueNode node)) return null;
            switch (fieldType)
            {
                case ObjectFilterInputType objectFilter:
                    return Object(objectFilter, member, node, inMemory);
                case OperationFilterInputType operations:
                    return Operations(operations, member, node);
                case InputObjectType listFilter:
                    return List(listFilter, member, node, inMemory);
                default:
                    return null;
            }
        }

        private static Expression List(InputObjectType listFilter, Expression member, ObjectValueNode node, bool inMemory)
        {
            Type elementType = ElementType.OfSequence(member.Type);
            var parts = new List<Expression>();
            foreach (ObjectFieldNode field in node.Fields)
            {
                string name = field.Name.Value;
                if (name == "any")
                {
                    if (!(field.Value is BooleanValueNode any)) continue;
                    Expression call = Expression.Call(typeof(Enumerable), nameof(Enumerable.Any), new[] { elementType }, member);
                    parts.Add(any.Value ? call : Expression.Not(call));
                    continue;
                }
                ParameterExpression element = Expression.Parameter(elementType, "e");
                Expression inner = Member(listFilter.Fields[name].Type.NamedType(), element, field.Value, inMemory);
                if (inner == null) continue;
                if (inMemory && !Members.IsScalar(elementType))
                    inner = Expression.AndAlso(Expression.NotEqual(element, Expression.Constant(null, elementType)), inner);
                LambdaExpression predicate = Expression.Lambda(inner, element);
                string method = name == "all" ? nameof(Enumerable.All) : nameof(Enumerable.Any);
                Expression result = Expression.Call(typeof(Enumerable), method, new[] { elementType }, member, predicate);
                parts.Add(name == "none" ? Expression.Not(result) : result);
            }
            return Combine(parts, true);
        }

        private static Expression Operations(OperationFilterInputType type, Expression member, ObjectValueNode node)
        {
            var parts = new List<Expression>();
            foreach (ObjectFieldNode field in node.Fields)
            {
                string name = field.Name.Value;
                IInputType valueType = type.Fields[name].Type;
                switch (name)
                {
                    case "and":
                    case "or":
                        parts.Add(Combine(Items(field.Value).OfType<ObjectValueNode>().Select(i => Operations(type, member, i)), name == "and"));
                        break;
                    case "eq":
                        parts.Add(Expression.Equal(member, Parameter(Parse(valueType, field.Value, member.Type), member.Type)));
                        break;
                    case "neq":
                        parts.Add(Expression.NotEqual(member, Parameter(Parse(valueType, field.Value, member.Type), member.Type)));
                        break;
                    case "in":
                    case "nin":
                        if (field.Value is NullValueNode) break;
                        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(member.Type));
                        foreach (IValueNode item in Items(field.Value))
                            list.Add(Parse(valueType, item, member.Type));
                        Expression contains = Expression.Call(typeof(Enumerable), nameof(Enumerable.Contains), new[] { member.Type },
                            Parameter(list, list.GetType()), member);
                        parts.Add(name == "in" ? contains : Expression.Not(contains));
                        break;
                    default:
                        if (field.Value is NullValueNode) break;
                        bool negate = name.StartsWith("n");
                        string op = negate ? name.Substring(1) : name;
                        Expression condition = Compare(op, member, Parameter(Parse(valueType, field.Value, member.Type), member.Type));
                        if (condition != null) parts.Add(negate ? Expression.Not(condition) : condition);
                        break;
                }
            }
            return Combine(parts, true);
        }

        private static Expression Compare(string op, Expression member, Expression value)
        {
            switch (op)
            {
                case "contains": return Expression.Call(member, stringContains, value);
                case "startsWith": return Expression.Call(member, stringStartsWith, value);
                case "endsWith": return Expression.Call(member, stringEndsWith, value);
                case "gt": return Expression.GreaterThan(member, value);
                case "gte": return Expression.GreaterThanOrEqual(member, value);
                case "lt": return Expression.LessThan(member, value);
                case "lte": return Expression.LessThanOrEqual(member, value);
                default: return null;
            }
        }

        private static Expression Combine(IEnumerable<Expression> parts, bool and)
        {
            Expression result = null;
            foreach (Expression part in parts.Where(p => p != null))
                result = result == null ? part : and ? Expression.AndAlso(result, part) : Expression.OrElse(result, part);
            return result;
        }

        private static IEnumerable<IValueNode> Items(IValueNode value) =>
            value is ListValueNode list ? list.Items : value is NullValueNode ? Enumerable.Empty<IValueNode>() : new[] { value };

        /// <summary>The literal as a value of the member's type, through the field's scalar or enum type.</summary>
        private static object Parse(IInputType valueType, IValueNode value, Type target)
        {
            if (value is NullValueNode) return null;
            object parsed = ((ILeafType)valueType.NamedType()).ParseLiteral(value);
            if (parsed == null) return null;
            Type underlying = System.Nullable.GetUnderlyingType(target) ?? target;
            if (underlying.IsInstanceOfType(parsed)) return parsed;
            return DefaultTypeConverter.Default.Convert(parsed.GetType(), underlying, parsed);
        }

        /// <summary>A value EF Core sends as a query parameter (a member of a closure object), not as SQL text.</summary>
        private static Expression Parameter(object value, Type type)
        {
            object holder = Activator.CreateInstance(typeof(ValueHolder<>).MakeGenericType(type), value);
            return Expression.Property(Expression.Constant(holder), "Value");
        }

        private sealed class ValueHolder<T>
        {
            public ValueHolder(T value) => Value = value;

            public T Value { get; }
        }
    }
}
