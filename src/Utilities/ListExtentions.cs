/*
 * Sorts a list in place by a key taken from each element, ascending or descending, using the key's
 * non-generic IComparable. The check looks at the declared key type, so a key typed as object
 * throws even when its values are comparable.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public static class ListExtentions
    {
        public static void SortBy<TSource, TKey>(this List<TSource> source, Func<TSource, TKey> keySelector)
        {
            if (typeof(IComparable).IsAssignableFrom(typeof(TKey)))
            {
                source.Sort((x, y) => (keySelector(x) as IComparable).CompareTo(keySelector(y) as IComparable));
            }
            else
            {
                throw new Exception("SortBy - order by non-comparable type");
            }
        }

        public static void SortByDescending<TSource, TKey>(this List<TSource> source, Func<TSource, TKey> keySelector)
        {
            if (typeof(IComparable).IsAssignableFrom(typeof(TKey)))
            {
                // Swapping y and x reverses the order.
                source.Sort((x, y) => (keySelector(y) as IComparable).CompareTo(keySelector(x) as IComparable));
            }
            else
            {
                throw new Exception("OrderByDescending - order by non-comparable type");
            }
        }
    }
}
