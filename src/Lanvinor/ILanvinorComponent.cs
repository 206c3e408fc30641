/*
 * Contract shared by initializable components and by managers that also receive a per-frame update
 * call.
 */
using System;

namespace Lanvinor
{
    public interface ILanvinorComponent
    {
        bool Initialized { get; }
        bool IsInitializing { get; }
        event Action<ILanvinorComponent> DestroyEvent;
        void Init();
    }

    public interface ILanvinorManager : ILanvinorComponent
    {
        void ManagerUpdate();
    }
}
