// Stand-in for HotChocolate.Data (the package's sorting with HotChocolate 12's argument shapes is not served for
// HotChocolate 15): the `order` input types, named as HotChocolate 12 named them (<Type>SortInput, SortEnumType).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;

namespace HotChocolate.Data.Sorting
{
    internal enum SortOrder
    {
        ASC,
        DESC
    }

    internal sealed class SortEnumType : EnumType<SortOrder>
    {
        protected override void Configure(IEnumTypeDescriptor<SortOrder> descriptor)
        {
            descriptor.Name("SortEnumType");
        }
    }

    internal abstract class ObjectSortInputType : InputObjectType
    {
        public abstract Type EntityType { get; }

        public Dictionary<string, PropertyInfo> Properties { get; } = new Dictionary<string, PropertyInfo>();
    }

    /// <summary>One field per scalar member (SortEnumType) and per single navigation (its SortInput).</summary>
    internal sealed class SortInputType<T> : ObjectSortInputType
    {
        public override Type EntityType => typeof(T);

        protected override void Configure(IInputObjectTypeDescriptor descriptor)
        {
            INamingConventions naming = descriptor.Extend().Context.Naming;
            descriptor.Name(naming.GetTypeName(typeof(T), TypeKind.Object) + "SortInput");
            foreach (PropertyInfo property in SortTypes.Sortable(typeof(T)))
            {
                string name = naming.GetMemberName(property, MemberKind.InputObjectField);
                if (Properties.ContainsKey(name)) continue;
                Properties[name] = property;
                descriptor.Field(name).Type(Members.IsScalar(property.PropertyType)
                    ? typeof(SortEnumType)
                    : typeof(SortInputType<>).MakeGenericType(property.PropertyType));
            }
        }
    }

    internal static class SortTypes
    {
        /// <summary>Scalar members, and single navigations that have something to sort by.</summary>
        public static IEnumerable<PropertyInfo> Sortable(Type type) =>
            Members.Of(type).Where(p => Members.IsScalar(p.PropertyType)
                || (Members.Shape(p.PropertyType) == MemberShape.Object && HasSortable(p.PropertyType, new HashSet<Type> { type })));

        public static bool HasSortable(Type type, HashSet<Type> visiting)
        {
            if (!visiting.Add(type)) return false;
            return Members.Of(type).Any(p => Members.IsScalar(p.PropertyType)
                || (Members.Shape(p.PropertyType) == MemberShape.Object && HasSortable(p.PropertyType, new HashSet<Type>(visiting))));
        }
    }
}
