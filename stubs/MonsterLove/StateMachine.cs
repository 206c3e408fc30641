// Stand-in for MonsterLove's StateMachine: calls <State>_Enter/_Update/_LateUpdate/_Exit on a component by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        readonly MonoBehaviour component;
        readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public T State { get; private set; }

        StateMachine(MonoBehaviour component) { this.component = component; }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var fsm = new StateMachine<T>(component);
            var runner = component.GetComponent<StateMachineRunner>();
            if (!runner) runner = component.gameObject.AddComponent<StateMachineRunner>();
            runner.update += () => fsm.Call("_Update");
            runner.lateUpdate += () => fsm.Call("_LateUpdate");
            return fsm;
        }

        public void ChangeState(T state)
        {
            if (EqualityComparer<T>.Default.Equals(state, State)) return;
            Call("_Exit");
            State = state;
            Call("_Enter");
        }

        void Call(string suffix)
        {
            var name = State + suffix;
            if (!methods.TryGetValue(name, out var m))
            {
                for (var t = component.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[name] = m;
            }
            // A state method declared as IEnumerator is invoked here but its enumerator is
            // dropped, so its body never runs, unlike MonsterLove, which starts such Enter and
            // Exit methods as coroutines.
            m?.Invoke(component, null);
        }
    }

    sealed class StateMachineRunner : MonoBehaviour
    {
        internal Action update, lateUpdate;

        void Update() => update?.Invoke();
        void LateUpdate() => lateUpdate?.Invoke();
    }
}
