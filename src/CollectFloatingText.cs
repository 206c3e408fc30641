/*
 * Shows a "+value" label and destroys its own object showTime seconds later. Each Show call
 * cancels the pending destroy and schedules a new one, so the object lives showTime past the last
 * call. For example, Show(5) with the default 2 s displays "+5" and is destroyed 2 s later.
 */
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using MovementEffects;
using TMPro;
using UnityEngine;

namespace Game {
    public class CollectFloatingText<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {
        public float showTime = 2f;

        public RectTransform rt;

        public TextMeshProUGUI text;

        MovementEffects.CoroutineHandle showCoroutineHandle;

        protected override void OnInit() {
            
        }

        public void Show(int value) {
            text.text = "+" + value;

            Timing.KillCoroutines(showCoroutineHandle);
            showCoroutineHandle = Timing.CallDelayed(showTime, () => { this.DestroyGO(); });
        }
    }

    [DisallowMultipleComponent]
    public sealed class CollectFloatingText : CollectFloatingText<CollectFloatingText> { }
}
