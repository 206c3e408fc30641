/*
 * Binds Lanvinor.SaveManager to this class and Save, adding nothing.
 */
using Lanvinor;
using UnityEngine;
using UniRx;
using Sirenix.OdinInspector;

namespace Game
{
    public class SaveManager : Lanvinor.SaveManager<SaveManager, Save>
    {
        
    }
}
