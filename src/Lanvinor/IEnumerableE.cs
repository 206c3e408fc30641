using System.Collections.Generic;
using System.Linq;

namespace Lanvinor
{
    public static class IEnumerableE
    {
        /// <summary>
        /// A random element, or the default when there is none.
        /// </summary>
        public static T Random<T>(this IList<T> list) => list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];

        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();

        /// <summary>
        /// Keeps only the first count elements.
        /// </summary>
        public static void RemoveAllAfter<T>(this List<T> list, int count)
        {
            if (count < 0)
                count = 0;
            if (list.Count > count)
                list.RemoveRange(count, list.Count - count);
        }

        public static void AddUnique<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }
    }
}
