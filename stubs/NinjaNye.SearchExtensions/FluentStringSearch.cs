// Stand-in for NinjaNye.SearchExtensions (not served): `query.Search(x => x.Text).ContainingAll(terms)`, built as a
// LINQ predicate (every term Contains), so that EF Core runs it in SQL with the terms as parameters.
using System;
using System.Linq;
using System.Linq.Expressions;

namespace NinjaNye.SearchExtensions
{
    public static class FluentStringSearch
    {
        /// <summary>Starts a search on the string the selector gives.</summary>
        public static QueryableStringSearch<T> Search<T>(this IQueryable<T> source, Expression<Func<T, string>> property) =>
            new QueryableStringSearch<T>(source, property);
    }

    public sealed class QueryableStringSearch<T>
    {
        private readonly IQueryable<T> source;
        private readonly Expression<Func<T, string>> property;

        internal QueryableStringSearch(IQueryable<T> source, Expression<Func<T, string>> property)
        {
            this.source = source;
            this.property = property;
        }

        /// <summary>The records whose searched string contains every one of the terms.</summary>
        public IQueryable<T> ContainingAll(params string[] terms)
        {
            Expression body = null;
            foreach (string term in terms)
            {
                Expression value = Expression.Property(Expression.Constant(new Term { Value = term }), nameof(Term.Value));
                Expression contains = Expression.Call(property.Body, typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) }), value);
                body = body == null ? contains : Expression.AndAlso(body, contains);
            }
            return body == null ? source : source.Where(Expression.Lambda<Func<T, bool>>(body, property.Parameters));
        }

        private sealed class Term
        {
            public string Value { get; set; }
        }
    }
}
