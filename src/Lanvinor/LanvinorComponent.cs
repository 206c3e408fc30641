/*
 * Base class giving each component a one-time initialization: Awake calls Init, which walks the
 * class hierarchy up to SerializedMonoBehaviour, fills every field tagged with an InjectAttribute,
 * then runs OnInit. Other code can call Init or InitAndReturn before the component's own Awake to
 * initialize it early; the two flags make later calls return at once.
 */
using System;
using System.Reflection;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// Base of the game's components: Awake inits once, filling the injected fields before OnInit.
    /// </summary>
    public class LanvinorComponent<T> : SerializedMonoBehaviour, ILanvinorComponent where T : SerializedMonoBehaviour
    {
        public bool Initialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public event Action<ILanvinorComponent> DestroyEvent;

        protected virtual void Awake()
        {
            Init();
        }

        public void Init()
        {
            // IsInitializing stops re-entry when code run from OnInit calls Init on this same
            // component.
            if (Initialized || IsInitializing)
                return;

            IsInitializing = true;
            for (var type = GetType(); type != typeof(SerializedMonoBehaviour); type = type.BaseType)
            {
                // DeclaredOnly together with the walk over base types picks up private fields
                // declared in base classes, which GetFields on the derived type alone would not
                // return.
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetCustomAttribute<InjectAttribute>()?.Find(this, field);
                    if (value != null)
                        field.SetValue(this, value);
                }
            }

            OnInit();
            IsInitializing = false;
            Initialized = true;
        }

        protected virtual void OnInit()
        {
        }

        public T InitAndReturn()
        {
            Init();
            // Null when T is not this component's actual type or one of its bases.
            return this as T;
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            DestroyEvent?.Invoke(this);
        }
    }
}
