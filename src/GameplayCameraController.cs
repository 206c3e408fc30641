/*
 * Drives the gameplay camera's effects. It tweens the field of view as the bear enters or leaves
 * StandOnTableSide and gives a short FOV punch. It also applies drunk shake and blur from a
 * setting and runs the death sequence. For the death sequence, PrepareToDie stops the drunk
 * effects and arms bigCollider. The first bear contact then raises BearHitGameplayCameraEvent, and
 * ShowDieAnim plays the "Die" state. _Reset undoes all of this and restores the default FOV.
 */
using System.Diagnostics.CodeAnalysis;
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using Thinksquirrel.CShake;
using UnityEngine;

namespace Game {
    public class GameplayCameraController<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {
        [DisableInEditorMode]
        [GetComponentInChildren]
        public BlurFx blurFx;

        [DisableInEditorMode]
        [GetComponentInChildren]
        public CameraShake shakeFx;

        [DisableInEditorMode]
        [GetComponentInChildren]
        public new Camera camera;

        [DisableInEditorMode]
        public float defaultFov = 60;

        public float bearOnTableSideFov = 80;
        public float onBearChangeStateFovTweenTime = 1;
        public float onBearChangeStateFovTweenDelay = 1;

        [DisableInEditorMode]
        [ShowInInspector]
        float targetFov;

        [DisableInEditorMode]
        [ShowInInspector]
        Tween bearOnTableSideFovTween;

        public Animator animator;

        public Collider bigCollider;

        protected override void OnInit() {
            // The inspector value of defaultFov is replaced by the camera's real FOV at init, and
            // targetFov starts from it.
            defaultFov = camera.fieldOfView;
            targetFov = defaultFov;

            blurFx.enabled = true;
        }

        public void _Reset() {
            StopDrunkFx();

            // A running FOV tween is killed before the FOV is snapped back; otherwise it would
            // keep moving the camera after reset.
            bearOnTableSideFovTween?.Kill();
            bearOnTableSideFovTween = null;
            camera.fieldOfView = defaultFov;
            targetFov = defaultFov;

            animator.enabled = false;
            bigCollider.enabled = false;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        void OnTriggerEnter(Collider other) {
            // Contacts count only while bigCollider is armed. Disabling it when a bear is found
            // means only the first contact raises the event.
            if (bigCollider.enabled) {
                var bear = other.GetComponentInParent<Bear>();

                Log.Verbose($"GameplayCameraController OnTriggerEnter bear={bear} bigCollider.enabled={bigCollider.enabled}");

                if (bear) {
                    bigCollider.enabled = false;
                    this.AddEvent(new BearHitGameplayCameraEvent());
                }
            }
        }

        /// <summary>
        /// Only transitions that touch StandOnTableSide act. Entering it tweens to the wide FOV
        /// after a delay, and leaving it tweens back at once. targetFov changes immediately, so
        /// PunchFovFx aims at the destination.
        /// </summary>
        public void OnBearChangeState(BearStateChangedEvent e) {
            if (e.to == Bear.AiState.StandOnTableSide) {
                targetFov = bearOnTableSideFov;

                bearOnTableSideFovTween?.Kill();
                bearOnTableSideFovTween = camera.DOFieldOfView(
                    bearOnTableSideFov,
                    onBearChangeStateFovTweenTime
                ).SetDelay(onBearChangeStateFovTweenDelay).OnComplete(() => {
                    // The handle is cleared on completion, which lets PunchFovFx work again.
                    bearOnTableSideFovTween = null;
                });
            } else if (e.from == Bear.AiState.StandOnTableSide) {
                targetFov = defaultFov;

                bearOnTableSideFovTween?.Kill();
                bearOnTableSideFovTween = camera.DOFieldOfView(
                    defaultFov,
                    onBearChangeStateFovTweenTime
                ).OnComplete(() => {
                    bearOnTableSideFovTween = null;
                });
            }
        }

        public void PunchFovFx() {
            // The punch is skipped while a state FOV tween exists, including during its start
            // delay.
            if (bearOnTableSideFovTween != null) {
                return;
            }

            // The FOV dips 3 degrees and yoyos back: from 60 it goes to 57 in 0.1 s, then returns
            // to 60 in another 0.1 s.
            camera.DOFieldOfView(targetFov - 3, 0.1f).SetLoops(2, LoopType.Yoyo);
        }

        public void ShowDieAnim() {
            animator.enabled = true;
            animator.Play("Die");
        }

        void OnDieAnimComplete() {
            this.AddEvent(new GameplayCameraDieAnimCompleteEvent());
        }

        void OnDieAnimMiddleReached() {
            this.AddEvent(new GameplayCameraDieAnimMiddleReachedEvent());
        }

        public void PrepareToDie() {
            StopDrunkFx();

            // Arming the collider here is what lets OnTriggerEnter react to the bear.
            bigCollider.enabled = true;
        }

        public void StopDrunkFx() {
            ApplyDrunkShakeFx(0);
            blurFx.ApplyLooping(0);
        }

        /// <summary>
        /// StopDrunkFx is this same pair of calls with both values set to zero.
        /// </summary>
        public void UpdateDrunkFx(P.PlayerDrunkSetting setting) {
            ApplyDrunkShakeFx(setting.camShakeDist);
            blurFx.ApplyLooping(setting.blurWeight);
        }

        public void ApplyDrunkShakeFx(float camShakeDist) {
            // An exact zero cancels the shake. Any other value updates both distance fields and
            // starts a shake only if none is running.
            if (camShakeDist.Equals(0)) {
                shakeFx.CancelShake();
            } else {
                shakeFx.distance = shakeFx.appliedShakeDistance = camShakeDist;

                if (!shakeFx.IsShaking()) {
                    shakeFx.Shake();
                }
            }
        }

        /// <summary>
        /// This runs each frame after animation, so the transform is held at its reset pose
        /// whenever _Reset or the initial state has the animator off.
        /// </summary>
        void LateUpdate() {
            if (!animator.enabled) {
                // animator will reset to zero, but unity keeps values "stuck" on last value
                transform.ResetLocalPosRot();
            }
        }
    }

    [DisallowMultipleComponent]
    public sealed class GameplayCameraController : GameplayCameraController<GameplayCameraController> { }
}
