/*
 * Extension helpers on Component and Transform for toggling and destroying GameObjects, copying
 * prefabs, finding children and setting transform values. The Transform setters return the same
 * transform so calls chain, as ResetLocalPosRot does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lanvinor
{
    public static class GameObjectE
    {
        public static void SetGOActive(this Component c, bool value) => c.gameObject.SetActive(value);

        public static void SetGOActiveTrue(this Component c) => c.gameObject.SetActive(true);

        public static void SetGOActiveFalse(this Component c) => c.gameObject.SetActive(false);

        public static bool GOIsActiveSelf(this Component c) => c.gameObject.activeSelf;

        public static void DestroyGO(this Component c) => Object.Destroy(c.gameObject);

        /// <summary>
        /// Destroys the GameObjects of the T components below this one (not its own).
        /// </summary>
        public static void DestroyChildren<T>(this Component c) where T : Component
        {
            // GetComponentsInChildren also returns components on the caller's own GameObject and
            // on inactive ones, hence the filter; Destroy takes effect at the end of the frame, so
            // the children still exist until then.
            foreach (var child in c.GetComponentsInChildren<T>(true).Where(i => i.gameObject != c.gameObject))
                Object.Destroy(child.gameObject);
        }

        /// <summary>
        /// A live copy under the parent, keeping the prefab's name and local placement.
        /// </summary>
        public static T InstantiateAsPrefab<T>(this T prefab, Transform parent) where T : Object
        {
            var copy = Object.Instantiate(prefab, parent);
            // Instantiate adds a "(Clone)" suffix to the name; copying the prefab's name back lets
            // lookups by name match the copy.
            copy.name = prefab.name;
            return copy;
        }

        /// <summary>
        /// The T on this GameObject, else on one below it.
        /// </summary>
        public static T Get<T>(this Component c) where T : Component => c.GetComponentInChildren<T>(true);

        public static List<Transform> FindDeepChildrenStartsWith(this Transform t, string prefix, bool includeInactive)
        {
            // Searches the whole subtree, not only direct children, and leaves out t itself.
            return t.GetComponentsInChildren<Transform>(includeInactive).Where(i => i != t && i.name.StartsWith(prefix)).ToList();
        }

        public static Transform ResetLocalPos(this Transform t)
        {
            t.localPosition = Vector3.zero;
            return t;
        }

        public static Transform ResetLocalRot(this Transform t)
        {
            t.localRotation = Quaternion.identity;
            return t;
        }

        public static Transform ResetLocalPosRot(this Transform t) => t.ResetLocalPos().ResetLocalRot();

        public static Transform SetPosX(this Transform t, float x)
        {
            // position returns a struct copy, so x is changed on a local and then written back.
            var p = t.position;
            p.x = x;
            t.position = p;
            return t;
        }

        public static Transform SetLocalScale(this Transform t, float scale)
        {
            // Uniform scale, e.g. 2 gives (2, 2, 2).
            t.localScale = Vector3.one * scale;
            return t;
        }
    }
}
