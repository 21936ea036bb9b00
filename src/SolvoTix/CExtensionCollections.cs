using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace SolvoTix
{
    /// <summary>
    /// Random picks from collections, drawn from UnityEngine.Random so a seeded game repeats them.
    /// </summary>
    public static class CExtensionCollections
    {
        /// <summary>
        /// One of the dictionary's values, each equally likely. An empty dictionary throws.
        /// </summary>
        public static TValue RandomValue<TKey, TValue>(this Dictionary<TKey, TValue> pDictionary)
        {
            if (pDictionary.Count == 0)
            {
                throw new InvalidOperationException("RandomValue of an empty dictionary");
            }

            int index = Random.Range(0, pDictionary.Count);
            foreach (TValue value in pDictionary.Values)
            {
                if (index-- == 0)
                {
                    return value;
                }
            }
            throw new InvalidOperationException("The dictionary changed while a value was picked");
        }

        /// <summary>
        /// One of the array's items, each equally likely. An empty array throws.
        /// </summary>
        public static T RandomValue<T>(this T[] pArray)
        {
            if (pArray.Length == 0)
            {
                throw new InvalidOperationException("RandomValue of an empty array");
            }
            return pArray[Random.Range(0, pArray.Length)];
        }
    }
}
