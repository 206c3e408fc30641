/*
 * Drives a paw that covers cup targets. A Find method picks mainTarget and optionally
 * secondaryTarget, ReachTargets occupies them and tweens the paw onto mainTarget, and StartPatrol
 * then yoyos it between the two. Update counts hasTargetTimeCount and checks every frame that the
 * targets and their cups still exist, and a ball collision forces a retreat. Every retreat goes
 * through ReleaseTargetsIfPossible, which frees both targets, kills the patrol and returns the paw
 * to the local position captured in OnInit.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [DisallowMultipleComponent]
    public sealed class BearPaw : BearPaw<BearPaw>
    {
        /// <summary>
        /// Enabled by ReachTargets and disabled on release, so ball collisions only matter while
        /// the paw is out.
        /// </summary>
        public new Collider collider;

        public float moveSpeed = 2;
        public float showHideTime = 0.5f;
        /// <summary>
        /// A non-forced release needs hasTargetTimeCount above this value; with 3, a count of 3.2
        /// releases and 2.9 does nothing.
        /// </summary>
        public float allowReleaseAfterTime = 3f;
        [DisableInEditorMode]
        public Tween patrolTween;
        [DisableInEditorMode]
        public Vector3 initLocPos;
        [DisableInEditorMode]
        public float hasTargetTimeCount;

        [Required]
        public List<BearPawTarget> cupsTargets;
        [Required]
        public BearPawTarget borderTarget;

        [DisableInEditorMode]
        [ShowInInspector]
        public BearPawTarget mainTarget { get; protected set; }

        [DisableInEditorMode]
        [ShowInInspector]
        public BearPawTarget secondaryTarget { get; protected set; }

        [DisableInEditorMode]
        public bool CoveringSomeCup => mainTarget && mainTarget.cup || secondaryTarget && secondaryTarget.cup;

        public bool HasSomeTarget => mainTarget || secondaryTarget;

        public BearPawTarget GetAnotherTarget(BearPawTarget target) => target == mainTarget ? secondaryTarget : mainTarget;

        protected override void OnInit()
        {
            initLocPos = transform.localPosition;

            collider.OnCollisionEnter(OnColliderCollisionEnter);
        }

        private void OnColliderCollisionEnter(Collision col, Collider thisCol)
        {
            if (!HasSomeTarget)
                return;

            var ball = col.collider.GetComponentInParent<Ball>() ?? col.collider.Get<Ball>();

            if (ball)
                ReleaseTargets();
        }

        public bool CanReach(BearPawTarget target) => borderTarget == target || cupsTargets.Contains(target);

        /// <summary>
        /// Picks at random among targets that no paw occupies; occupation is only set later, by
        /// ReachTargets.
        /// </summary>
        public BearPawTarget FindAvailableCapTarget() => cupsTargets.FindAll(i => !i.Occupied).Random();

        public void FindAndSetStaticTarget()
        {
            BearPawTarget cupTarget = FindAvailableCapTarget();
            mainTarget = cupTarget;
        }

        public void FindAndSetPatrolTargets()
        {
            BearPawTarget cupTarget0 = FindAvailableCapTarget();
            mainTarget = cupTarget0;

            BearPawTarget cupTarget1 = FindAvailableCapTarget();
            // Both picks happen before anything is occupied, so cupTarget1 can equal cupTarget0,
            // and Update then drops the duplicate secondary. Even when a second cup is free, the
            // border is chosen half the time.
            if (!cupTarget1 || UnityEngine.Random.value < 0.5f)
                secondaryTarget = borderTarget;
            else
                secondaryTarget = cupTarget1;
        }

        public void ReachTargets()
        {
            if (!mainTarget)
                return;

            collider.enabled = true;

            mainTarget.Occupy(this);
            secondaryTarget?.Occupy(this);

            // The approach lasts showHideTime and starts the patrol when it finishes.
            transform.DOMove(mainTarget.transform.position, showHideTime).OnComplete(StartPatrol);
        }

        public void ReleaseTargets() => ReleaseTargetsIfPossible(true);

        public void ReleaseTargetsIfPossible(bool force = false)
        {
            if (!HasSomeTarget)
                return;

            if(hasTargetTimeCount > allowReleaseAfterTime || force)
            {
                collider.enabled = false;

                patrolTween?.Kill();
                patrolTween = null;
                transform.DOLocalMove(initLocPos, showHideTime);

                mainTarget?.Release();
                secondaryTarget?.Release();

                mainTarget = null;
                secondaryTarget = null;
                hasTargetTimeCount = 0;
            }
        }

        public void StartPatrol()
        {
            // Without a secondary target the paw just stays on mainTarget.
            if (!secondaryTarget)
                return;

            patrolTween?.Kill();
            // Killing every transform tween stops an approach that is still running before the
            // position snaps to mainTarget.
            transform.DOKill();
            transform.position = mainTarget.transform.position;

            // One leg lasts distance divided by moveSpeed: targets 4 units apart with moveSpeed 2
            // give 2 seconds each way, so speed stays constant whatever the spacing.
            float speed = Vector3.Distance(secondaryTarget.transform.position, mainTarget.transform.position) / moveSpeed;
            patrolTween = transform.DOMove(secondaryTarget.transform.position, speed).SetLoops(-1, LoopType.Yoyo);
        }

        private void Update()
        {
            if (HasSomeTarget)
            {
                // A destroyed mainTarget leaves the paw nothing to cover, so it is forced back.
                if(!mainTarget)
                {
                    ReleaseTargets();
                    return;
                }

                MoveToMainTargetIfSecondaryTargetIsMissing();

                // Clears the duplicate that FindAndSetPatrolTargets can produce, which leaves a
                // static paw.
                if (secondaryTarget == mainTarget)
                    secondaryTarget = null;

                ReleaseIfCupsMissing();

                hasTargetTimeCount += Time.deltaTime;
            }
        }

        private void MoveToMainTargetIfSecondaryTargetIsMissing()
        {
            if(patrolTween != null)
            {
                if (!secondaryTarget || !secondaryTarget.GOIsActiveSelf())
                {
                    patrolTween?.Kill();
                    patrolTween = null;
                    transform.DOMove(mainTarget.transform.position, showHideTime);
                }
            }
        }

        private void ReleaseIfCupsMissing()
        {
            // With only mainTarget, the paw leaves as soon as that target's cup is gone or
            // inactive.
            if (!secondaryTarget)
            {
                if (!mainTarget.cup || !mainTarget.cup.GOIsActiveSelf())
                {
                    ReleaseTargets();
                    return;
                }
            }

            // With a secondary, the paw stays while either target still has an active cup; a
            // secondary with no cup only keeps the paw as long as mainTarget's cup lasts.
            if (!mainTarget.cup || !mainTarget.cup.GOIsActiveSelf())
            {
                if (!secondaryTarget || !secondaryTarget.cup || !secondaryTarget.cup.GOIsActiveSelf())
                {
                    ReleaseTargets();
                }
            }
        }
    }
}
