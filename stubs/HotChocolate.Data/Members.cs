// Stand-in for HotChocolate.Data (the package's filtering, sorting and projection with HotChocolate 12's argument
// shapes is not served for HotChocolate 15): which members of a model the filter and sort inputs offer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace HotChocolate.Data
{
    internal enum MemberShape { None, Scalar, Object, List }

    internal static class Members
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> cache = new ConcurrentDictionary<Type, PropertyInfo[]>();

        private static readonly HashSet<Type> scalars = new HashSet<Type>
        {
            typeof(string), typeof(bool), typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int),
            typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal), typeof(DateTime),
            typeof(DateTimeOffset), typeof(Guid), typeof(TimeSpan), typeof(DateOnly), typeof(TimeOnly)
        };

        /// <summary>The public readable properties, without [GraphQLIgnore] and without types a filter can't take.</summary>
        public static PropertyInfo[] Of(Type type) => cache.GetOrAdd(type, t => t
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(GraphQLIgnoreAttribute), true))
            .Where(p => Shape(p.PropertyType) != MemberShape.None)
            .GroupBy(p => p.Name).Select(g => g.First())
            .ToArray());

        public static bool IsScalar(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            return scalars.Contains(t) || t.IsEnum;
        }

        public static bool IsObject(Type type) =>
            type.IsClass && type != typeof(string) && !type.IsArray && !type.IsAbstract && !type.IsGenericTypeDefinition
            && type.Namespace != null && !type.Namespace.StartsWith("System") && !type.Namespace.StartsWith("Microsoft")
            && !type.Namespace.StartsWith("NetTopologySuite") && ElementType.OfSequence(type) == null;

        public static MemberShape Shape(Type type)
        {
            if (IsScalar(type)) return MemberShape.Scalar;
            if (IsObject(type)) return MemberShape.Object;
            Type element = ElementType.OfSequence(type);
            if (element != null && (IsScalar(element) || IsObject(element))) return MemberShape.List;
            return MemberShape.None;
        }
    }
}
