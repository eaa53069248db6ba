using System;
using System.Collections.Concurrent;

namespace CalvaTra.Server.Core.Authorization.Caches.Dictionaries
{
    /// <summary>
    /// A concurrent dictionary whose value factory runs at most once per key.
    /// </summary>
    public class LazyConcurrentDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> dictionary = new ConcurrentDictionary<TKey, Lazy<TValue>>();

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
        {
            var lazy = dictionary.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k)));
            try
            {
                return lazy.Value;
            }
            catch
            {
                // A failed load is not kept, so the next call tries again.
                dictionary.TryRemove(key, out _);
                throw;
            }
        }

        public bool Clear()
        {
            dictionary.Clear();
            return true;
        }

        public bool TryRemove(TKey key)
        {
            return dictionary.TryRemove(key, out _);
        }
    }
}
