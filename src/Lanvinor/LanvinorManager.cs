using Sirenix.OdinInspector;

namespace Lanvinor
{
    /// <summary>
    /// A singleton that C initializes after every Awake; once initialized, ManagerUpdate runs each frame.
    /// </summary>
    public class LanvinorManager<T> : LanvinorSingletonMonoBehaviour<T>, ILanvinorManager where T : SerializedMonoBehaviour
    {
        protected override void Awake()
        {
        }

        void Update()
        {
            if (Initialized)
                ManagerUpdate();
        }

        public virtual void ManagerUpdate()
        {
        }
    }

    public class TimeManager<T> : LanvinorManager<T> where T : SerializedMonoBehaviour
    {
    }

    public class DebugManager<T> : LanvinorManager<T> where T : SerializedMonoBehaviour
    {
    }
}
