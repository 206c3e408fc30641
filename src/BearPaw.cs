/*
 * Declares a generic paw component type over LanvinorComponent with no members.
 */
using DG.Tweening;
using Lanvinor;
using RootMotion.FinalIK;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    public class BearPaw<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
    }
}
