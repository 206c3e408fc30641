/*
 * Field attributes that say where a component's dependency comes from: by type anywhere in the
 * scene, by the field's own name, or from the owner's children or parents. LanvinorComponent.Init
 * reads each attribute and calls Find; a null result leaves the field as it was. The static
 * helpers FindObject and FindByName are also used by the singleton lookup and by ScreenManager.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Lanvinor
{
    /// <summary>
    /// A field that LanvinorComponent.Init fills before OnInit; Find gives the value or null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class InjectAttribute : Attribute
    {
        public abstract object Find(Component owner, FieldInfo field);

        /// <summary>
        /// The active scene object of that type, else an inactive one.
        /// </summary>
        public static Object FindObject(Type type) => Object.FindObjectOfType(type) ?? Object.FindObjectsOfType(type, true).FirstOrDefault();

        /// <summary>
        /// The scene object with that name, active or not, searched through every root hierarchy.
        /// </summary>
        public static GameObject FindByName(string name) => SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<Transform>(true))
            .FirstOrDefault(t => t.name == name)?.gameObject;
    }

    public class FindObjectOfTypeAttribute : InjectAttribute
    {
        public override object Find(Component owner, FieldInfo field) => FindObject(field.FieldType);
    }

    public class FindObjectsOfTypeArrayAttribute : InjectAttribute
    {
        public override object Find(Component owner, FieldInfo field)
        {
            // Unlike FindObject, this finds only active objects. The untyped result is copied into
            // an array of the field's element type so that SetValue accepts it, which requires the
            // field to be an array type.
            var found = Object.FindObjectsOfType(field.FieldType.GetElementType());
            var array = Array.CreateInstance(field.FieldType.GetElementType(), found.Length);
            Array.Copy(found, array, found.Length);
            return array;
        }
    }

    public class FindByNameAttribute : InjectAttribute
    {
        public override object Find(Component owner, FieldInfo field)
        {
            // The field name is the object name, e.g. a field named startButton matches a scene
            // object named startButton.
            var go = FindByName(field.Name);
            if (go == null || field.FieldType == typeof(GameObject))
                return go;
            // Gives null when the object lacks that component, which keeps the field's previous
            // value.
            return go.GetComponent(field.FieldType);
        }
    }

    public class GetComponentInChildrenAttribute : InjectAttribute
    {
        /// <summary>
        /// The true argument includes inactive objects in the search.
        /// </summary>
        public override object Find(Component owner, FieldInfo field) => owner.GetComponentInChildren(field.FieldType, true);
    }

    public class GetComponentInParentAttribute : InjectAttribute
    {
        public override object Find(Component owner, FieldInfo field) => owner.GetComponentInParent(field.FieldType, true);
    }
}
