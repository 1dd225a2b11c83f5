using System;
using System.Collections.Generic;
using System.Linq;

namespace MELMETIX.ADONET.Core.Extensions
{
    public static class CollectionExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Adds the key, or replaces its value when it is already there.
        /// </summary>
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// A new list holding a clone of each item; null items stay null.
        /// </summary>
        public static List<T> Clone<T>(this IEnumerable<T> items) where T : ICloneable
        {
            return items.Select(item => item == null ? item : (T) item.Clone()).ToList();
        }
    }
}
