// Stand-in for HotChocolate.Data (the package's filtering with HotChocolate 12's argument shapes is not served for
// HotChocolate 15): the `where` input types, named as HotChocolate 12 named them (<Type>FilterInput,
// StringOperationFilterInput, Comparable[NullableOf]<Type>OperationFilterInput, BooleanOperationFilterInput,
// [NullableOf]<Enum>OperationFilterInput, ListFilterInputTypeOf<Type>FilterInput, List<Operation>).
using System;
using System.Collections.Generic;
using System.Reflection;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;

namespace HotChocolate.Data.Filters
{
    /// <summary>An object's filter: one field per member plus and/or.</summary>
    internal abstract class ObjectFilterInputType : InputObjectType
    {
        public abstract Type EntityType { get; }

        public Dictionary<string, PropertyInfo> Properties { get; } = new Dictionary<string, PropertyInfo>();
    }

    /// <summary>
    /// HotChocolate's FilterInputType&lt;T&gt; is public and can be subclassed to choose or rename
    /// fields; this one is internal and sealed, so every member that Members.Of returns becomes a
    /// field.
    /// </summary>
    internal sealed class FilterInputType<T> : ObjectFilterInputType
    {
        public override Type EntityType => typeof(T);

        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            INamingConventions naming = descriptor.Extend().Context.Naming;
            descriptor.Name(naming.GetTypeName(typeof(T), TypeKind.Object) + "FilterInput");
            descriptor.Field("and").Type<ListType<NonNullType<FilterInputType<T>>>>();
            descriptor.Field("or").Type<ListType<NonNullType<FilterInputType<T>>>>();
            foreach (PropertyInfo property in Members.Of(typeof(T)))
            {
                string name = naming.GetMemberName(property, MemberKind.InputObjectField);
                if (Properties.ContainsKey(name)) continue;
                Properties[name] = property;
                descriptor.Field(name).Type(FilterTypes.For(property.PropertyType));
            }
        }
    }

    /// <summary>Operations on one scalar member.</summary>
    internal abstract class OperationFilterInputType : InputObjectType
    {
    }

    internal sealed class StringOperationFilterInputType : OperationFilterInputType
    {
        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            descriptor.Name("StringOperationFilterInput");
            descriptor.Field("and").Type<ListType<NonNullType<StringOperationFilterInputType>>>();
            descriptor.Field("or").Type<ListType<NonNullType<StringOperationFilterInputType>>>();
            foreach (string op in new[] { "eq", "neq", "contains", "ncontains", "startsWith", "nstartsWith", "endsWith", "nendsWith" })
                descriptor.Field(op).Type<StringType>();
            descriptor.Field("in").Type<ListType<StringType>>();
            descriptor.Field("nin").Type<ListType<StringType>>();
        }
    }

    internal sealed class BooleanOperationFilterInputType : OperationFilterInputType
    {
        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            descriptor.Name("BooleanOperationFilterInput");
            descriptor.Field("eq").Type<BooleanType>();
            descriptor.Field("neq").Type<BooleanType>();
        }
    }

    /// <summary>eq/neq/in/nin for an enum (T is the enum or its Nullable).</summary>
    internal sealed class EnumOperationFilterInputType<T> : OperationFilterInputType
    {
        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            Type underlying = Nullable.GetUnderlyingType(typeof(T));
            Type enumType = underlying ?? typeof(T);
            descriptor.Name((underlying != null ? "NullableOf" : "") + descriptor.Extend().Context.Naming.GetTypeName(enumType, TypeKind.Enum) + "OperationFilterInput");
            Type nullable = typeof(Nullable<>).MakeGenericType(enumType);
            descriptor.Field("eq").Type(nullable);
            descriptor.Field("neq").Type(nullable);
            descriptor.Field("in").Type(typeof(List<T>));
            descriptor.Field("nin").Type(typeof(List<T>));
        }
    }

    /// <summary>eq/neq/in/nin/gt/gte/lt/lte and their negations for numbers, dates, Guid (T may be Nullable).</summary>
    internal sealed class ComparableOperationFilterInputType<T> : OperationFilterInputType
    {
        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            Type underlying = Nullable.GetUnderlyingType(typeof(T));
            Type valueType = underlying ?? typeof(T);
            descriptor.Name("Comparable" + (underlying != null ? "NullableOf" : "") + valueType.Name + "OperationFilterInput");
            Type nullable = typeof(Nullable<>).MakeGenericType(valueType);
            foreach (string op in new[] { "eq", "neq", "gt", "ngt", "gte", "ngte", "lt", "nlt", "lte", "nlte" })
                descriptor.Field(op).Type(nullable);
            descriptor.Field("in").Type(typeof(List<T>));
            descriptor.Field("nin").Type(typeof(List<T>));
        }
    }

    /// <summary>all/none/some/any over a list member (TElementFilter is the element's filter type).</summary>
    internal sealed class ListFilterInputType<TElementFilter> : InputObjectType where TElementFilter : InputObjectType
    {
        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            Type filter = typeof(TElementFilter);
            Type entity = filter.IsGenericType && filter.GetGenericTypeDefinition() == typeof(FilterInputType<>) ? filter.GetGenericArguments()[0] : null;
            descriptor.Name(entity != null
                ? "ListFilterInputTypeOf" + descriptor.Extend().Context.Naming.GetTypeName(entity, TypeKind.Object) + "FilterInput"
                : "List" + FilterTypes.OperationName(filter, descriptor.Extend().Context.Naming));
            descriptor.Field("all").Type<TElementFilter>();
            descriptor.Field("none").Type<TElementFilter>();
            descriptor.Field("some").Type<TElementFilter>();
            descriptor.Field("any").Type<BooleanType>();
        }
    }

    internal static class FilterTypes
    {
        /// <summary>The filter input type (a schema type) for a member of the given type.</summary>
        public static Type For(Type type)
        {
            switch (Members.Shape(type))
            {
                case MemberShape.Scalar:
                    Type underlying = Nullable.GetUnderlyingType(type) ?? type;
                    if (underlying == typeof(string)) return typeof(StringOperationFilterInputType);
                    if (underlying == typeof(bool)) return typeof(BooleanOperationFilterInputType);
                    if (underlying.IsEnum) return typeof(EnumOperationFilterInputType<>).MakeGenericType(type);
                    return typeof(ComparableOperationFilterInputType<>).MakeGenericType(type);
                case MemberShape.Object:
                    return typeof(FilterInputType<>).MakeGenericType(type);
                case MemberShape.List:
                    return typeof(ListFilterInputType<>).MakeGenericType(For(ElementType.OfSequence(type)));
                default:
                    return null;
            }
        }

        /// <summary>The GraphQL name of an operation filter type, for the name of its list filter.</summary>
        public static string OperationName(Type filter, INamingConventions naming)
        {
            if (filter == typeof(StringOperationFilterInputType)) return "StringOperationFilterInput";
            if (filter == typeof(BooleanOperationFilterInputType)) return "BooleanOperationFilterInput";
            Type t = filter.GetGenericArguments()[0];
            Type underlying = Nullable.GetUnderlyingType(t);
            Type valueType = underlying ?? t;
            string prefix = underlying != null ? "NullableOf" : "";
            return filter.GetGenericTypeDefinition() == typeof(EnumOperationFilterInputType<>)
                ? prefix + naming.GetTypeName(valueType, TypeKind.Enum) + "OperationFilterInput"
                : "Comparable" + prefix + valueType.Name + "OperationFilterInput";
        }
    }
}
