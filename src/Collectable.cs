/*
 * A pickup that reacts to a ball: its trigger raises a currency or ball event, and Collect hides
 * it, plays the collect particles and destroys the object after destroyDelay seconds.
 */
using System;
using Lanvinor;
using UnityEngine;
using Sirenix.OdinInspector;
using MovementEffects;
using Random = UnityEngine.Random;

namespace Game
{
    [DisallowMultipleComponent]
    public sealed class Collectable : Currency<Collectable>
    {
        [DisableInEditorMode]
        public bool collected;

        public int value = 1;
        public new Collider collider;
        public ParticleSystem collectPs;
        public ParticleSystem idlePs;
        public float destroyDelay = 3;
        public bool isCurrency;
        public bool isBall;

        protected override void OnInit()
        {
            collider.OnTriggerEnter(OnColliderTriggerEnter);
        }

        private void OnColliderTriggerEnter(Collider other, Collider thisCol)
        {
            if (collected)
                return;

            Ball ball = other.GetComponentInParent<Ball>();

            if (ball)
            {
                // isCurrency is checked first, so a pickup flagged as both raises only the
                // currency event; one flagged as neither raises nothing.
                if (isCurrency)
                    this.AddEvent(new BallHitCollectableCurrencyEvent { ball = ball, collectable = this });
                else if (isBall)
                    this.AddEvent(new BallHitCollectableBallEvent { ball = ball, collectable = this });
            }
        }

        public void Collect()
        {
            // collected makes Collect run only once and also stops further trigger events.
            if (collected)
                return;

            idlePs.Stop();
            collected = true;
            collider.enabled = false;
            this.Get<MeshRenderer>().enabled = false;

            collectPs.Play();
            
            // Destruction waits destroyDelay so that collectPs can play out on the object while it
            // still exists.
            Timing.CallDelayed(destroyDelay, () =>
            {
                this.DestroyGO();
            });
        }
    }
}
