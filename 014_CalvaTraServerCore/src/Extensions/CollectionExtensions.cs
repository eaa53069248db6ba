using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Server.Core.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The number of distinct, non-blank entries.
        /// </summary>
        public static int CleanupAndCount(this IEnumerable<string> items)
        {
            return items?.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().Count() ?? 0;
        }

        /// <summary>
        /// Cuts the string into pieces of the given length (the last may be shorter).
        /// </summary>
        public static IEnumerable<string> Split(this string text, int chunk)
        {
            for (int i = 0; i < (text ?? "").Length; i += chunk)
            {
                yield return text.Substring(i, System.Math.Min(chunk, text.Length - i));
            }
        }
    }
}
