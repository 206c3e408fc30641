/*
 * Empty generic base that Collectable derives from; it adds nothing to LanvinorComponent.
 */
using Lanvinor;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Game
{
    public class Currency<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
    }
}
