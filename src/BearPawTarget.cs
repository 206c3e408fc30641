/*
 * Marks a spot that a paw can occupy and remembers the cup standing in its trigger; Occupy and
 * Release set and clear the occupying paw, which Occupied reports.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game
{
    public class BearPawTarget<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        [DisableInEditorMode]
        public BearPaw paw;
        [DisableInEditorMode]
        public Cup cup;

        public bool isBorder;

        public bool Occupied => paw;

        protected override void OnInit()
        {
        }

        public void Occupy(BearPaw p) => paw = p;

        public void Release() => paw = null;

        /// <summary>
        /// Border targets never record a cup; other targets keep the last cup seen, and nothing
        /// here clears it.
        /// </summary>
        private void OnTriggerStay(Collider other)
        {
            if (isBorder)
                return;

            Cup cup = other.GetComponentInParent<Cup>();
            if (cup)
                this.cup = cup;
        }
    }

    [DisallowMultipleComponent]
    public sealed class BearPawTarget : BearPawTarget<BearPawTarget>
    {
    }
}
