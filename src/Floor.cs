/*
 * Has no members of its own, and its OnInit does nothing; the sealed subclass is the attachable
 * type.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class Floor<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        protected override void OnInit() {
        }
    }

    [DisallowMultipleComponent]
    public sealed class Floor : Floor<Floor> { }
}
