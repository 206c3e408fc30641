/*
 * A cup that a ball can score in. Its lid trigger reports the ball entering and leaving, and its
 * inner ballTarget trigger marks it scored, starts a flash and raises a scored event. The flash
 * fades the flash material and then notifies ScoredFxCompleteEvent subscribers. SetPhysEnabled
 * swaps the cup between a kinematic mesh-collider state and a physics capsule state, in which all
 * triggers are ignored. _Reset returns it to unscored, kinematic and zero scale, ready for
 * ShowSpawnFx.
 */
using Lanvinor;
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Linq;

namespace Game
{
    [DisallowMultipleComponent]
    public class Cup : Cup<Cup>
    {
        public Rigidbody rb;
        public Collider ballTarget;
        public Collider lid;
        public MeshCollider meshCollider;
        public CapsuleCollider capsuleCollider;

        [GetComponentInChildren]
        new MeshRenderer renderer;

        [DisableInEditorMode]
        public bool scored;
        [DisableInEditorMode]
        [ShowInInspector]
        Ball ball;

        Material defaultMat, flashMat;

        public DOTweenAnimation spawnAnim;
        public float flashTime = 0.1f;
        public float spawnScale = 0.5f;

        public bool isSobering;

        Quaternion initRot;
        private Action<Cup> scoredFxCompleteEvent;

        public event Action<Cup> ScoredFxCompleteEvent
        {
            // A handler already in the list is skipped when added, so each subscriber runs once
            // per flash.
            add { if (scoredFxCompleteEvent == null || !scoredFxCompleteEvent.GetInvocationList().Contains(value)) scoredFxCompleteEvent += value; }
            remove { scoredFxCompleteEvent -= value; }
        }

        protected override void OnInit()
        {
            initRot = transform.rotation;

            ballTarget.OnTriggerEnter(OnBallTargetTriggerEnter);
            lid.OnTriggerEnter(OnLidTriggerEnter);
            lid.OnTriggerExit(OnLidTriggerExit);

            string matName = renderer.material.name;

            // Unity adds an " (Instance)" suffix to the name of an instanced material; stripping
            // it lets the source asset be found by name.
            defaultMat = A.I.Get<Material>(matName.RemovePart(" (Instance)")).Clone();
            flashMat = A.I.Get<Material>("cup flash").Clone();
        }

        public void _Reset()
        {
            rb.angularVelocity = rb.velocity = Vector3.zero;

            SetPhysEnabled(false);
            ballTarget.enabled = true;
            scored = false;
            ball = null;

            transform.rotation = initRot;
            renderer.material = defaultMat;

            // Zero scale hides the cup until ShowSpawnFx grows it to spawnScale and restarts
            // spawnAnim.
            transform.SetLocalScale(0);
        }


        public bool PhysEnabled => capsuleCollider.enabled;

        public void SetPhysEnabled(bool value)
        {
            // With physics on, the cup is a dynamic body using the capsule; with it off, the cup
            // is kinematic with the mesh collider, and PhysEnabled reads this back from the
            // capsule state.
            rb.isKinematic = !value;
            meshCollider.enabled = !value;
            capsuleCollider.enabled = value;
        }

        public void ShowSpawnFx()
        {
            transform.SetLocalScale(spawnScale);
            spawnAnim.DORestart();
        }

        public void ShowScoredFx()
        {
            var fxGO = A.I.Get<CupScoredFx>().InstantiateAsPrefab(transform.parent);
            fxGO.transform.position = lid.transform.position;

            ballTarget.enabled = true;
            meshCollider.enabled = false;

            renderer.material = flashMat;

            // Alpha starts at 1 and fades to 0 over flashTime before subscribers are notified.
            renderer.material.SetAlpha(1); // set default before tween
            DOTween.ToAlpha(() => renderer.material.color, (Color value) => renderer.material.color = value, 0, flashTime).OnComplete(() =>
            {
                scoredFxCompleteEvent?.Invoke(this);
            });
        }

        private void OnLidTriggerEnter(Collider otherCol, Collider thisCol)
        {
            if (scored || PhysEnabled)
                return;

            ball = otherCol.GetComponentInParent<Ball>() ?? otherCol.Get<Ball>();
            // Only the ball's mainCollider counts on entry, while exit accepts any of the ball's
            // colliders.
            if (ball && otherCol == ball.mainCollider)
                this.AddEvent(new CupBallEnterLidEvent { ball = ball, cup = this });
        }

        private void OnLidTriggerExit(Collider otherCol, Collider thisCol)
        {
            if (scored || PhysEnabled)
                return;

            ball = otherCol.GetComponentInParent<Ball>() ?? otherCol.Get<Ball>();
            if (ball)
                this.AddEvent(new CupBallExitLidEvent { ball = ball, cup = this });
        }

        private void OnBallTargetTriggerEnter(Collider otherCol, Collider thisCol)
        {
            if (scored || PhysEnabled || !ballTarget.enabled)
                return;

            ball = otherCol.GetComponentInParent<Ball>() ?? otherCol.Get<Ball>();
            if (ball)
            {
                // Set before anything else, so repeated triggers from the same ball are ignored
                // until _Reset.
                scored = true;
                ShowScoredFx();

                this.AddEvent(new CupScoredEvent { ball = ball, cup = this });
            }
        }
    }

    public class Cup<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {

    }
}
