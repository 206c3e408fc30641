/*
 * Empty generic base adding nothing to LanvinorComponent for bear components.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
namespace Game
{
    public class Bear<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
    }
}
