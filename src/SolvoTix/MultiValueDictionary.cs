using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// A dictionary mapping each key to a set of values.
    /// </summary>
    public class MultiValueDictionary<K, V>
    {
        private readonly Dictionary<K, HashSet<V>> dictionary;

        public MultiValueDictionary(IEqualityComparer<K> pComparer)
        {
            dictionary = new Dictionary<K, HashSet<V>>(pComparer);
        }

        /// <summary>
        /// Adds pValue to the key's set, creating the set for a new key. A value already in the set
        /// is kept once.
        /// </summary>
        public void Add(K pKey, V pValue)
        {
            HashSet<V> values;
            if (!dictionary.TryGetValue(pKey, out values))
            {
                values = new HashSet<V>();
                dictionary.Add(pKey, values);
            }
            values.Add(pValue);
        }

        public bool TryGetValue(K pKey, out HashSet<V> pValues)
        {
            return dictionary.TryGetValue(pKey, out pValues);
        }

        /// <summary>
        /// Drops the key with all its values. A set handed out earlier is left as it was, so a
        /// caller may still be going through it.
        /// </summary>
        public bool Remove(K pKey)
        {
            return dictionary.Remove(pKey);
        }
    }
}
