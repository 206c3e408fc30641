/*
 * Object pool for component prefabs, built through LanvinorPool.CreateComponentPool. Items move
 * between awakeList and sleepingList: Get takes a sleeper or instantiates a new copy and then
 * calls onGet, while SetToSleep and Add call onSleep and park items for reuse. The pool itself
 * never deactivates or destroys objects, so any hiding and showing happens in the callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lanvinor
{
    public static class LanvinorPool
    {
        public static LanvinorPool<T> CreateComponentPool<T>(T prefab, Transform parent, Action<T> onGet, Action<T> onSleep) where T : Component
        {
            return new LanvinorPool<T>(prefab, parent, onGet, onSleep);
        }
    }

    /// <summary>
    /// Recycles copies of a prefab: Get wakes a sleeping one or makes a new one under the parent.
    /// </summary>
    public class LanvinorPool<T> where T : Component
    {
        public List<T> awakeList = new List<T>();
        readonly List<T> sleepingList = new List<T>();
        readonly T prefab;
        readonly Transform parent;
        readonly Action<T> onGet, onSleep;

        public LanvinorPool(T prefab, Transform parent, Action<T> onGet, Action<T> onSleep)
        {
            this.prefab = prefab;
            this.parent = parent;
            this.onGet = onGet;
            this.onSleep = onSleep;
        }

        public T Get()
        {
            // Drops entries whose objects were destroyed outside the pool, so a destroyed item is
            // never handed out.
            awakeList.RemoveAll(i => i == null);
            sleepingList.RemoveAll(i => i == null);

            T item;
            if (sleepingList.Count > 0)
            {
                // Takes from the front, so the item that went to sleep earliest is reused first.
                item = sleepingList[0];
                sleepingList.RemoveAt(0);
            }
            else
            {
                // Unlike InstantiateAsPrefab, the new copy keeps the engine's "(Clone)" name
                // suffix.
                item = Object.Instantiate(prefab, parent);
            }

            onGet?.Invoke(item);
            awakeList.Add(item);
            return item;
        }

        public void Add(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Accepts items the pool did not create, e.g. objects already in the scene, and
                // puts them straight to sleep.
                onSleep?.Invoke(item);
                sleepingList.Add(item);
            }
        }

        public void SetToSleep(T item)
        {
            // Items not in awakeList are ignored, so sleeping an item twice does not add it to
            // sleepingList twice.
            if (!awakeList.Remove(item) || item == null)
                return;
            onSleep?.Invoke(item);
            sleepingList.Add(item);
        }

        public void SetToSleepAll()
        {
            // Iterates a copy because SetToSleep removes from awakeList during the loop.
            foreach (var item in awakeList.ToList())
                SetToSleep(item);
        }
    }
}
