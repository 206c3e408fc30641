// Stand-in for Odin Inspector (Sirenix): its editor attributes (no effect here), serialized base classes, ForEach.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class DisableInEditorModeAttribute : Attribute { }
    public class DisableInPlayModeAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class RequiredAttribute : Attribute { }
    public class ButtonAttribute : Attribute { }
    public class FoldoutGroupAttribute : Attribute { public FoldoutGroupAttribute(string group) { } }
    public class DisableIfAttribute : Attribute { public DisableIfAttribute(string member) { } }
    public class EnableIfAttribute : Attribute { public EnableIfAttribute(string member) { } }
    public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string method) { } }
    public class MinMaxSliderAttribute : Attribute { public MinMaxSliderAttribute(float min, float max, bool showFields = false) { } }

    /// <summary>
    /// Adds no serialization of its own, unlike Odin's, which also saves members Unity cannot;
    /// fields save as on MonoBehaviour.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
