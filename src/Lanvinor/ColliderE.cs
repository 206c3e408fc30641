/*
 * Lets code subscribe to trigger-enter, trigger-exit and collision-enter on one specific collider
 * rather than on its whole GameObject. Each extension method finds or adds a single
 * ColliderEventsRelay on the collider's GameObject and appends the handler to that collider's
 * Entry. The relay receives the engine's messages for the GameObject and passes each one to every
 * Entry whose trigger mode matches. When the GameObject has several colliders, bounds overlap and
 * a per-entry touching set decide which collider a contact belongs to, so an enter is passed on
 * once until its matching exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// Per-collider trigger and collision handlers, called as handler(other, thisCollider).
    /// </summary>
    public static class ColliderE
    {
        public static void OnTriggerEnter(this Collider c, Action<Collider, Collider> handler) => Relay(c).enter += handler;

        public static void OnTriggerExit(this Collider c, Action<Collider, Collider> handler) => Relay(c).exit += handler;

        public static void OnCollisionEnter(this Collider c, Action<Collision, Collider> handler) => Relay(c).collision += handler;

        static ColliderEventsRelay.Entry Relay(Collider c)
        {
            // One relay serves every collider on the GameObject, each collider getting its own
            // Entry.
            var relay = c.GetComponent<ColliderEventsRelay>() ?? c.gameObject.AddComponent<ColliderEventsRelay>();
            return relay.For(c);
        }
    }

    /// <summary>
    /// Receives the engine's messages on a collider's GameObject and hands each to the handlers of the
    /// collider it belongs to; with several colliders there, the one whose contact with the other began or ended.
    /// </summary>
    internal sealed class ColliderEventsRelay : MonoBehaviour
    {
        public class Entry
        {
            public Collider collider;
            public Action<Collider, Collider> enter, exit;
            public Action<Collision, Collider> collision;
            public readonly HashSet<Collider> touching = new HashSet<Collider>();
        }

        readonly List<Entry> entries = new List<Entry>();

        public Entry For(Collider c)
        {
            // Entries are matched by collider, so repeated subscriptions on the same collider add
            // to one Entry's delegates instead of creating a second Entry.
            var entry = entries.Find(i => i.collider == c);
            if (entry == null)
                entries.Add(entry = new Entry { collider = c });
            return entry;
        }

        void OnTriggerEnter(Collider other) => Tell(other, true, true, null);

        void OnTriggerExit(Collider other) => Tell(other, true, false, null);

        void OnCollisionEnter(Collision collision) => Tell(collision.collider, false, true, collision);

        void OnCollisionExit(Collision collision) => Tell(collision.collider, false, false, collision);

        void Tell(Collider other, bool trigger, bool enter, Collision collision)
        {
            // The touching filter applies only when the GameObject holds more than one collider;
            // with a single collider every matching message goes straight to its handlers.
            var several = GetComponents<Collider>().Length > 1;
            // Iterates a copy so a handler that subscribes on another collider of this GameObject,
            // adding an Entry, does not change the list mid-loop.
            foreach (var e in entries.ToArray())
            {
                var c = e.collider;
                // A contact counts as a trigger when either side is a trigger, so a solid collider
                // here touching a trigger reports through its trigger handlers, not its collision
                // handler.
                if (c == null || (c.isTrigger || other.isTrigger) != trigger)
                    continue;
                if (several)
                {
                    var touches = c.enabled && other != null && other.enabled && other.gameObject.activeInHierarchy && c.bounds.Intersects(other.bounds);
                    // Enter passes only if the bounds overlap and other was not yet in the set;
                    // exit passes only if they no longer overlap and other was in the set.
                    // Example: two colliders here and other enters only the first one's bounds, so
                    // the first Entry records it and the second is skipped.
                    if (enter ? !touches || !e.touching.Add(other) : touches || !e.touching.Remove(other))
                        continue;
                }

                // Collision exit has no handler; it only updates the touching set above.
                if (enter && trigger)
                    e.enter?.Invoke(other, c);
                else if (enter)
                    e.collision?.Invoke(collision, c);
                else if (trigger)
                    e.exit?.Invoke(other, c);
            }
        }
    }
}
