// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, activation, hierarchy queries, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool self = true, asset, ddol;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.gos.Add(this);
            if (Engine.building > 0) Engine.built.Add(this);
            transform = (Transform)Add(typeof(Transform), false);
            foreach (var t in components) AddComponent(t);
        }

        internal bool Asset => transform.root.gameObject.asset;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (var r in t.GetCustomAttributes<RequireComponent>(true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1 }) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = Add(t, true);
            if (Engine.building > 0) Engine.built.Add(this);
            else if (c is Behaviour) Engine.Wake(new List<GameObject> { this });
            return c;
        }

        internal Component Add(Type t, bool replaceTransform)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            if (c is Transform n && transform != null)
            {
                if (!replaceTransform || t.IsInstanceOfType(transform)) return transform;
                var o = transform;
                (n.localPosition, n.localRotation, n.localScale, n.p, n.kids) = (o.localPosition, o.localRotation, o.localScale, o.p, o.kids);
                foreach (var k in n.kids) k.p = n;
                if (n.p != null) n.p.kids[n.p.kids.IndexOf(o)] = n;
                components[0] = transform = n;
                o.destroyed = true;
            }
            else components.Add(c);
            Engine.comps.Add(c);
            return c;
        }

        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
        {
            var l = new List<Component>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                l.AddRange(g.components.Where(t.IsInstanceOfType));
                foreach (var k in g.transform.kids.ToList()) Walk(k.gameObject);
            }
            Walk(this);
            return l.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => GetComponentsInChildren(t, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInParent(Type t, bool includeInactive = false)
        {
            for (var tr = transform; tr != null; tr = tr.parent)
                if ((includeInactive || tr.gameObject.activeInHierarchy) && tr.gameObject.GetComponent(t) is Component c) return c;
            return null;
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public void SendMessage(string methodName)
        {
            bool any = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                any |= Engine.Send(b, methodName);
            if (!any) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => gameObject.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type t, bool includeInactive = false) => gameObject.GetComponentInParent(t, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken, on, started;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (!awoken) return; if (Engine.building == 0) Sync(); else Engine.built.Add(gameObject); }
        }

        internal void Sync()
        {
            bool want = awoken && m_Enabled && !dying && !destroyed && gameObject.activeInHierarchy && !gameObject.Asset;
            if (want == on) return;
            on = want;
            Engine.Send(this, want ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour { }
}
