using System;
using UnityEngine;

namespace Lanvinor
{
    public static class ObjectE
    {
        /// <summary>
        /// True for null and for a destroyed engine object.
        /// </summary>
        public static bool IsNull(this object o) => o == null || o is UnityEngine.Object u && u == null;

        /// <summary>
        /// A deep copy of a plain object, through the engine's JSON rules.
        /// </summary>
        public static T OdinClone<T>(this T source) where T : class
        {
            var copy = (T)Activator.CreateInstance(source.GetType(), true);
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(source), copy);
            return copy;
        }
    }

    public static class StringE
    {
        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);

        public static bool NotIsNullOrEmpty(this string s) => !string.IsNullOrEmpty(s);

        public static string RemovePart(this string s, string part) => s.Replace(part, string.Empty);
    }
}
