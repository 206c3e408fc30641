/*
 * Runs the death overlay and particles. OnInit turns looping off on both particle systems, _Reset
 * hides the overlay and clears the particles, and ShowOverlay flashes the overlay in.
 */
using Lanvinor;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game {
    public class DieFx<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        #region Fields

        public float overlayFinalAlpha = 0.5f;
        public float overlayTweenTime = 0.1f;

        public ParticleSystem ballsParticles;
        public ParticleSystem cupsParticles;
        public CanvasGroup canvasGroup;

        #endregion

        protected override void OnInit() {
            ballsParticles.SetLooping(false);
            cupsParticles.SetLooping(false);
        }

        /// <summary>
        /// The overlay tween is killed before the object is hidden, so a running fade cannot keep
        /// changing alpha after reset.
        /// </summary>
        public void _Reset() {
            canvasGroup.DOKill();
            canvasGroup.SetGOActiveFalse();

            ballsParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            cupsParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        /// <summary>
        /// The alpha snaps to 1 and then fades to overlayFinalAlpha; with the defaults it goes from
        /// 1 to 0.5 over 0.1 s.
        /// </summary>
        public void ShowOverlay() {
            canvasGroup.SetGOActiveTrue();

            canvasGroup.DOKill();
            canvasGroup.alpha = 1;
            canvasGroup.DOAlpha(overlayFinalAlpha, overlayTweenTime);
        }
    }

    [DisallowMultipleComponent]
    public sealed class DieFx : DieFx<DieFx> { }
}
