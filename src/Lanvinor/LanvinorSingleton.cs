using Sirenix.OdinInspector;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// The scene's one T; found again when the cached one is destroyed.
    /// </summary>
    public class LanvinorSingletonMonoBehaviour<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        protected static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                    instance = InjectAttribute.FindObject(typeof(T)) as T;
                return instance;
            }
        }
    }

    /// <summary>
    /// The scene's one T, or a new GameObject with it when the scene has none.
    /// </summary>
    public class LanvinorSingletonAutoInstansiatableMonoBehavior<T> : LanvinorSingletonMonoBehaviour<T> where T : SerializedMonoBehaviour
    {
        public new static T I
        {
            get
            {
                if (LanvinorSingletonMonoBehaviour<T>.I == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    /// <summary>
    /// Loaded from Resources by the type's name, else a new instance; cached.
    /// </summary>
    public class LanvinorSingletonScriptableObject<T> : SerializedScriptableObject where T : ScriptableObject
    {
        static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                    instance = Resources.Load<T>(typeof(T).Name) ?? CreateInstance<T>();
                return instance;
            }
        }
    }

    /// <summary>
    /// Base of the game's tuning asset.
    /// </summary>
    public class GamePresets<T> : LanvinorSingletonScriptableObject<T> where T : ScriptableObject
    {
    }
}
