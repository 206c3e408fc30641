using UnityEngine;

namespace Lanvinor
{
    public static class MathUtil
    {
        public static int RandomSign => Random.value < 0.5f ? -1 : 1;

        /// <summary>
        /// A random unit vector pointing up or sideways, never down.
        /// </summary>
        public static Vector3 GetRandomOnUnitHemisphere()
        {
            var v = Random.onUnitSphere;
            v.y = Mathf.Abs(v.y);
            return v;
        }
    }
}
