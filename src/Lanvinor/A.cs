using System.Collections.Generic;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// Asset registry filled by the host; for a component type the asset is the prefab GameObject carrying it.
    /// </summary>
    public class A : LanvinorSingletonScriptableObject<A>
    {
        public List<Object> assets = new List<Object>();

        public T Get<T>(string name = null) where T : Object
        {
            foreach (var asset in assets)
            {
                if (asset == null || name != null && asset.name != name)
                    continue;
                if (asset is T t)
                    return t;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) && go.GetComponent(typeof(T)) is T c)
                    return c;
            }

            return null;
        }
    }
}
