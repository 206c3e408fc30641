// Stand-in for Unity's physics: colliders as axis-aligned boxes, trigger/collision messages on overlap, non-kinematic bodies fall under gravity (no collision response).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
        public float mass = 1;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Force ? force / mass * Time.fixedDeltaTime : force / mass;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        public Bounds bounds => new Bounds(transform.TransformPoint(Center), Half(transform.lossyScale) * 2);
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Half(Vector3 s) => Abs(s) / 2;
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Half(Vector3 s) { var a = Abs(s); return Vector3.one * radius * Math.Max(a.x, Math.Max(a.y, a.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Half(Vector3 s) => Abs(Vector3.Scale(size, s)) / 2;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Center => center;
        internal override Vector3 Half(Vector3 s) { var h = Vector3.one * radius; h.y = Math.Max(height / 2, radius); return Abs(Vector3.Scale(h, s)); }
    }

    /// <summary>
    /// Its bounds here are a unit box scaled by lossyScale, not the mesh's bounds as in Unity.
    /// </summary>
    public class MeshCollider : Collider { }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Step()
        {
            foreach (var rb in Engine.comps.OfType<Rigidbody>().Where(r => !r.isKinematic && !r.destroyed && r.gameObject.activeInHierarchy && !r.gameObject.Asset).ToList())
            {
                rb.velocity += gravity * Time.fixedDeltaTime;
                rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            }
            var cs = Engine.comps.OfType<Collider>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.Asset).ToList();
            var bs = cs.Select(c => c.bounds).ToList();
            var rbs = cs.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            // Pairs are reported even when neither collider has a Rigidbody, whereas Unity sends
            // trigger and collision messages only when at least one of the two has one.
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if (cs[i].gameObject != cs[j].gameObject && (rbs[i] == null || rbs[i] != rbs[j]) && bs[i].Intersects(bs[j]))
                        now[(cs[i], cs[j])] = cs[i].isTrigger || cs[j].isTrigger;
            var old = touching;
            touching = now;
            foreach (var kv in old) if (!now.ContainsKey(kv.Key)) Tell(kv.Key, kv.Value, "Exit");
            foreach (var kv in now) Tell(kv.Key, kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
        }

        static void Tell((Collider a, Collider b) p, bool trigger, string phase)
        {
            void To(Collider self, Collider other)
            {
                if (self.destroyed) return;
                object arg = trigger ? other : new Collision { collider = other };
                foreach (var b in self.gameObject.GetComponents<MonoBehaviour>()) if (b.awoken) Engine.Send(b, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
            To(p.a, p.b);
            To(p.b, p.a);
        }
    }
}
