// Stand-in for Unity's Object and ScriptableObject: destroyed-is-null, Destroy, Instantiate (deep copy with re-pointed references), FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal readonly int id = ++Engine.nextId;
        [NonSerialized] internal bool destroyed, dying;
        public virtual string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object o) { if (!Dead(o)) Engine.toDestroy.Add(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.ddol = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t, bool includeInactive = false)
        {
            IEnumerable<Object> all = typeof(GameObject).IsAssignableFrom(t) ? Engine.gos : Engine.comps;
            return all.Where(o => t.IsInstanceOfType(o) && !o.destroyed && (o as GameObject ?? ((Component)o).gameObject) is var g
                && !g.Asset && (includeInactive || g.activeInHierarchy)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object o, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = o as GameObject ?? (o as Component)?.gameObject;
            if (src == null)
            {
                var n = (Object)Activator.CreateInstance(o.GetType(), true);
                map[o] = n;
                CopyFields(o, n, map);
                n.name = o.name + " (Clone)";
                return n;
            }
            Engine.Build(() =>
            {
                var root = CopyTree(src, map);
                foreach (var kv in map.ToList()) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
                root.name = src.name + " (Clone)";
                root.transform.SetParent(parent, false);
                if (parent == null && src.transform.parent != null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            });
            return (Object)map[o];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { self = src.self };
            if (src.transform.GetType() != typeof(Transform)) g.AddComponent(src.transform.GetType());
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components) if (!(c is Transform)) map[c] = g.Add(c.GetType(), false);
            foreach (var k in src.transform.kids) CopyTree(k.gameObject, map).transform.Attach(g.transform);
            return g;
        }

        /// <summary>
        /// Copies every instance field below Object that is not NonSerialized, readonly or a
        /// delegate, private ones included, so a clone keeps values that Unity's Instantiate would
        /// leave at their defaults, since Unity copies only public and SerializeField fields.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(Object) && t != typeof(object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            // Dictionaries are deep-copied here, whereas Unity's serializer skips them, so a Unity
            // clone has only what its field initializers build.
            if (v is IDictionary d && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            bool ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return ctor ? Activator.CreateInstance(t, true) : v;
            var n = ctor ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t) { var o = (ScriptableObject)Activator.CreateInstance(t, true); o.name = ""; return o; }
    }
}
