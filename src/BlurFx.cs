/*
 * Animates a translucent-image blur source. OnInit stores the inspector Strength as the maximum
 * and zeroes it, and ApplyLooping then yoyos Strength between zero and a fraction of that maximum,
 * looping without end. Enabling or disabling the component toggles the source with it.
 */
using UnityEngine;
using DG.Tweening;
using Lanvinor;
using LeTai.Asset.TranslucentImage;
using Sirenix.OdinInspector;

namespace Game
{
    public class BlurFx<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        [Required]
        public TranslucentImageSource tr;

        [DisableInEditorMode]
        [ShowInInspector]
        private float blurFxMaxVal;

        private Tweener loopingTween;

        [DisableInEditorMode]
        [ShowInInspector]
        private float power;

        public float loopDelay = 3f;
        public float tweenTime = 2f;

        protected override void OnInit()
        {
            blurFxMaxVal = tr.Strength;
            tr.Strength = 0;
        }

        public void ApplyLooping(float power01)
        {
            power = power01;

            if (loopingTween == null)
            {
                // The tween works in 0 to 1 units: with a stored maximum of 10 and power01 of 0.6,
                // Strength swings between 0 and 6. It relies on OnInit having run with a nonzero
                // Strength.
                var to = DOTween.To(() => tr.Strength / blurFxMaxVal, (float value) => tr.Strength = value * blurFxMaxVal, 0, tweenTime);
                loopingTween = to.SetLoops(-1, LoopType.Yoyo).SetDelay(loopDelay).SetTarget(tr);
            }

            // Later calls reuse the single tween and only change its range.
            loopingTween.ChangeStartValue(0f).ChangeEndValue(power);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            tr.enabled = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            tr.enabled = false;
        }
    }

    [DisallowMultipleComponent]
    public sealed class BlurFx : BlurFx<BlurFx>
    {
    }
}
