/*
 * A pooled throwable ball. It waits kinematic with its collider off and shows the remaining count;
 * Throw moves it along a scripted path and later hands it to physics. After that, its collisions
 * push it off tables, bounce it off the bear and raise events. The lifetime countdown in Update,
 * or a floor hit, fires the timeout that returns it to the pool. FixedUpdate adds extra gravity
 * and a pull toward closestCup while it is dynamic. _Reset must run before each reuse.
 */
using System;
using System.Linq;
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
namespace Game
{
    [DisallowMultipleComponent]
    public sealed class Ball : Ball<Ball>
    {
        public P.BallSettings Settings => P.I.ball;

        public Rigidbody rb;
        public SphereCollider mainCollider;
        public SphereCollider externalTrigger;
        
        [DisableInEditorMode] public bool thrown;
        [DisableInEditorMode][ShowInInspector] Vector3 throwForce;
        [DisableInEditorMode] public float timeLeft;

        public Transform inner;

        [DisableInEditorMode] public int spawnedOnLvl;
        /// <summary>
        /// Side-push sign for table hits: zero means not yet chosen, so it is picked once per throw
        /// and repeated table hits push the same way.
        /// </summary>
        [DisableInEditorMode] public int pushToTheSideForceWhenHitsTableDir;

        /// <summary>
        /// Total gravity factor; FixedUpdate adds only the part above 1.
        /// </summary>
        [DisableInEditorMode] public float gravityMult = 1;
        
        PhysicMaterial currPhysMat;
        
        public Transform tweenable;
        public Transform tweenTopPoint;
        public Transform tweenEndPoint;
        
        public TextMeshProUGUI countText;
        
        /// <summary>
        /// When set, FixedUpdate pulls the thrown ball toward this cup's ballTarget.
        /// </summary>
        [DisableInEditorMode] public Cup closestCup;

        /// <summary>
        /// Limits the bear bounce and event to the first bear hit of a throw.
        /// </summary>
        [DisableInEditorMode] public bool hasHitBear;

        event Action<Ball> lifeTimeOutEvent;

        public event Action<Ball> LifeTimeOutEvent
        {
            add
            {
                // Skips handlers already in the list, so subscribing again each time the pooled
                // ball is spawned does not make the handler run twice.
                if (lifeTimeOutEvent == null || !lifeTimeOutEvent.GetInvocationList().Contains(value))
                    lifeTimeOutEvent += value;
            }
            remove => lifeTimeOutEvent -= value;
        }
        
        protected override void OnInit()
        {
            mainCollider.OnCollisionEnter(OnColliderCollisionEnter);
            externalTrigger.OnTriggerEnter(OnExternalTriggerEnter);
        }

        /// <summary>
        /// Keeps the held ball kinematic and its collider disabled, so it stays in place and
        /// ignores contacts until Throw. DOKill on tweenable also cancels the delayed dynamic
        /// switch, which is tied to the same target.
        /// </summary>
        public void _Reset()
        {
            hasHitBear = false;
            
            transform.ResetLocalRot();
            
            rb.isKinematic = true;
            mainCollider.enabled = false;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            thrown = false;

            pushToTheSideForceWhenHitsTableDir = 0;

            closestCup = null;
            
            countText.SetGOActiveTrue();
            UpdateCountText();

            inner.ResetLocalPos().ResetLocalRot();
            
            tweenable.DOKill();
            tweenable.ResetLocalPos().ResetLocalRot();

            SetDefaultPhys();
        }

        /// <summary>
        /// Entering the outer trigger of a thrown ball ends the scripted path early and hands the
        /// ball to physics; a ball waiting in the holder ignores it.
        /// </summary>
        void OnExternalTriggerEnter(Collider other,Collider thisCol)
        {
            if (!thrown)
                return;
            tweenable.DOKill();
            rb.isKinematic = false;
        }

        /// <summary>
        /// Contacts matter only after a throw. Any hit stops the scripted path and makes the body
        /// dynamic.
        /// </summary>
        void OnColliderCollisionEnter(Collision other,Collider thisCol)
        {
            if (thrown)
            {
                tweenable.DOKill();
                rb.isKinematic = false;

                var table = other.collider.GetComponentInParent<Table>();
                if (table)
                {
                    if(pushToTheSideForceWhenHitsTableDir==0)
                        pushToTheSideForceWhenHitsTableDir = MathUtil.RandomSign;
                    
                    rb.AddForce(Vector3.right * pushToTheSideForceWhenHitsTableDir * Settings.pushToTheSideForceWhenHitsTable, ForceMode.Impulse);
                }
                
                var bearPaw = other.collider.Get<BearPaw>();
                if (bearPaw)
                {
                    BounceUpInRandomDir();
                    this.AddEvent(new BallHitBearPawEvent(){ball = this,bearPaw = bearPaw});
                }

                if (!hasHitBear)
                {
                    var bear = other.collider.GetComponentInParent<Bear>();
                    if (bear)
                    {
                        hasHitBear = true;
                        BounceUpInRandomDir();
                        this.AddEvent(new BallHitBearEvent(){ball = this,bearCol = other.collider});
                    }
                }
                
                // A floor hit ends the ball at once. Every other contact, including bear and table
                // hits, plays the hit sound.
                var floor = other.collider.GetComponentInParent<Floor>();
                if (floor)
                {
                    OnLifeTimeout();
                }
                else
                {
                    AudioController.Play("ball hit table");
                }
            }
        }

        public void UpdateCountText()
        {
            int currCount = G.I.balls.Value;
            // A count of zero shows blank text instead of "0".
            countText.text = currCount==0 ? string.Empty : currCount.ToString();
        }
        
        public void Throw(ThrowBallData throwBallData)
        {
            // Repeat calls are ignored, so a ball is thrown only once until reset.
            if (thrown)
            {
                return;
            }
            
            thrown = true;
            
            mainCollider.enabled = true;
            
            timeLeft = Settings.liveTime;

            countText.SetGOActiveFalse();

            
            // The gesture's x is scaled into the arc's lateral position. For example, x 0.5 with a
            // ratio of 2 puts the top point at world x 1. The end point copies that x, so the path
            // finishes on the same lateral line.
            tweenTopPoint.transform.SetPosX(throwBallData.worldSpacePos.x*Settings.gestureToTrajectoryMappingRatio);
            tweenEndPoint.transform.SetPosX(tweenTopPoint.transform.position.x);
            
            Vector3[] path = { tweenable.transform.position, tweenTopPoint.transform.position, tweenEndPoint.transform.position };
            // The path is stepped in fixed updates so it advances with the physics steps.
            tweenable.DOPath(path, Settings.tweenTime, PathType.CatmullRom,PathMode.Full3D,15)
                .SetEase(P.I.curves.ballPathCurve).SetUpdate(UpdateType.Fixed);


            // SetTarget(tweenable) lets any tweenable.DOKill cancel this switch along with the
            // path.
            DOVirtual.DelayedCall(Settings.makeRbDynamicDelay, () =>
            {
                rb.isKinematic = false;
            }).SetTarget(tweenable);
        }

        public void SetDefaultPhys()
        {
            SetPhysMat("ball default");
            rb.mass = Settings.massDefault;

            gravityMult = 1;
        }
        
        public void SetCloseToCupPhys()
        {
            SetPhysMat("ball close to cup");
            rb.mass = Settings.massWhenCloseToCup;

            gravityMult = Settings.gravityMultWhenCloseToCup;
        }

        void SetPhysMat(string matName)
        {
            // Reassigns materials only when the name changes, so repeated calls with the same
            // state do no work.
            if (!currPhysMat || currPhysMat.name != matName)
            {
                currPhysMat = A.I.Get<PhysicMaterial>(matName);
                GetComponentsInChildren<Collider>().ForEach(i => i.material = currPhysMat);
            }
        }

        void Update()
        {
            if (thrown)
            {
                // Fires once: after the value crosses below zero, the > 0 check stops the
                // countdown. A liveTime of zero or less never times out.
                if (timeLeft > 0)
                {
                    timeLeft -= Time.deltaTime;

                    if (timeLeft < 0)
                    {
                        OnLifeTimeout();
                    }
                }
            }
        }

        void OnLifeTimeout()
        {
            lifeTimeOutEvent?.Invoke(this);

            this.AddEvent(new BallLifeTimeOutEvent()
            {
                ball = this
            });
        }

        private void FixedUpdate()
        {
            if (thrown && !rb.isKinematic)
            {
                // Adds gravity times (gravityMult − 1); at 1 nothing is added. With the default
                // ForceMode.Force, the extra acceleration is divided by rb.mass.
                rb.AddForce(Physics.gravity * (gravityMult - 1));
                
                if (closestCup)
                {
                    // The direction is normalized, so the pull has the same strength at any
                    // distance from the cup.
                    Vector3 ballToCupDirNormalized =
                        (closestCup.ballTarget.transform.position - inner.transform.position).normalized;
                    rb.AddForce(ballToCupDirNormalized*Settings.pullTowardsTheCupForce);
                }
            }
        }

        public void BounceUpInRandomDir()
        {
            var force = MathUtil.GetRandomOnUnitHemisphere() * Settings.bounceInRandomDirForce;
            rb.AddForce(force, ForceMode.Impulse);
        }
    }
}
