using System.Collections.Generic;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value of the key, or default when the key is missing or the dictionary is null.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary != null && dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }
    }
}
