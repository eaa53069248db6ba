// Stand-in for HotChocolate.Data (the package's filtering, sorting and projection with HotChocolate 12's argument
// shapes is not served for HotChocolate 15): finds the element type of a field's list result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace HotChocolate.Data
{
    internal static class ElementType
    {
        /// <summary>The element type of IQueryable/IEnumerable/List (also inside Task/ValueTask), or null.</summary>
        public static Type Of(MemberInfo member)
        {
            Type type = member switch
            {
                MethodInfo m => m.ReturnType,
                PropertyInfo p => p.PropertyType,
                FieldInfo f => f.FieldType,
                _ => null
            };
            if (type == null) return null;
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Task<>) || type.GetGenericTypeDefinition() == typeof(ValueTask<>)))
                type = type.GetGenericArguments()[0];
            return OfSequence(type);
        }

        public static Type OfSequence(Type type)
        {
            if (type == typeof(string) || type == typeof(byte[])) return null;
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) return type.GetGenericArguments()[0];
            Type enumerable = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        /// <summary>The field's result as an IQueryable of the element type (lists run in memory).</summary>
        public static IQueryable AsQueryable(object result, Type elementType)
        {
            if (result is IQueryable queryable) return queryable;
            if (result is IEnumerable enumerable)
                return (IQueryable)typeof(Queryable).GetMethods()
                    .First(m => m.Name == nameof(Queryable.AsQueryable) && m.IsGenericMethod)
                    .MakeGenericMethod(elementType).Invoke(null, new object[] { enumerable });
            return null;
        }

        public static bool IsInMemory(IQueryable queryable) => queryable.Provider is EnumerableQuery;
    }
}
