/*
 * Tweens the bear's body through scripted poses: attack preparation and jump nudges toward
 * inspector-set transforms, and two-stage hops to and from a table side through waypoints found by
 * name. Each hop splits its time in half between its two legs, and rotation runs in parallel as a
 * separate sequence. _Reset kills the transform's tweens and restores its local pose.
 */
using DG.Tweening;
using Lanvinor;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Game
{
    public class BearTweenable<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        [DisableInEditorMode]
        [GetComponentInParent]
        public Bear bear;

        /// <summary>
        /// Pt0 is passed through both when going to a side and when returning from it; Pt1 is only
        /// the destination pose of a side.
        /// </summary>
        [DisableInEditorMode]
        [ShowInInspector]
        [FindByName]
        Transform bearTableSidePos_R_Pt0;
        [DisableInEditorMode]
        [ShowInInspector]
        [FindByName]
        Transform bearTableSidePos_R_Pt1;
        [DisableInEditorMode]
        [ShowInInspector]
        [FindByName]
        Transform bearTableSidePos_L_Pt0;
        [DisableInEditorMode]
        [ShowInInspector]
        [FindByName]
        Transform bearTableSidePos_L_Pt1;

        public Transform attackJumpAdditionalTweenPos;
        public Transform attackPrepareAdditionalTweenPos;

        public float attackJumpAdditionalTweenTime = 1f;
        public float attackPrepareAdditionalTweenTime = 1f;

        protected override void OnInit()
        {
        }

        public void _Reset()
        {
            // Killing the tweens first keeps running hops from overwriting the restored pose.
            transform.DOKill();
            transform.ResetLocalPosRot();
        }

        public void PrepareToJump()
        {
            transform.DOMove(attackPrepareAdditionalTweenPos.transform.position, attackPrepareAdditionalTweenTime);
            transform.DORotateQuaternion(attackPrepareAdditionalTweenPos.transform.rotation, attackPrepareAdditionalTweenTime);

            // The animator's transform is rotated too, so the model matches the prepare pose;
            // AssistJump leaves it alone.
            bear.animator.transform.DORotateQuaternion(attackPrepareAdditionalTweenPos.transform.rotation, attackPrepareAdditionalTweenTime);
        }

        public void AssistJump()
        {
            transform.DOMove(attackJumpAdditionalTweenPos.transform.position, attackJumpAdditionalTweenTime);
            transform.DORotateQuaternion(attackJumpAdditionalTweenPos.transform.rotation, attackJumpAdditionalTweenTime);
        }

        public void GoToTableSide(TableSide toSide, float time)
        {
            // Each leg gets half the time: with time 1, the bear moves 0.5 s to Pt0 and then 0.5 s
            // to Pt1, while rotation to Pt1's angles ends after the first 0.5 s. A side other than
            // R or L starts no tween.
            float jumpTime = time / 2;
            if (toSide == TableSide.R)
            {
                DOTween.Sequence().Append(transform.DOMove(bearTableSidePos_R_Pt0.transform.position, jumpTime)).Append(transform.DOMove(bearTableSidePos_R_Pt1.transform.position, jumpTime));

                DOTween.Sequence().Append(transform.DORotate(bearTableSidePos_R_Pt1.transform.rotation.eulerAngles, jumpTime));
            }
            else if (toSide == TableSide.L)
            {
                DOTween.Sequence().Append(transform.DOMove(bearTableSidePos_L_Pt0.transform.position, jumpTime)).Append(transform.DOMove(bearTableSidePos_L_Pt1.transform.position, jumpTime));
                DOTween.Sequence().Append(transform.DORotate(bearTableSidePos_L_Pt1.transform.rotation.eulerAngles, jumpTime));
            }
        }

        public void GoBackToIdle(TableSide fromSide, float time)
        {
            float jumpTime = time / 2;
            if (fromSide == TableSide.R)
            {
                DOTween.Sequence().Append(transform.DOMove(bearTableSidePos_R_Pt0.transform.position, jumpTime)).Append(transform.DOLocalMove(Vector3.zero, jumpTime));
            }
            else if (fromSide == TableSide.L)
            {
                DOTween.Sequence().Append(transform.DOMove(bearTableSidePos_L_Pt0.transform.position, jumpTime)).Append(transform.DOLocalMove(Vector3.zero, jumpTime));
            }

            // Rotation back to identity runs for any side value, even one that moves nothing, and
            // ends with the first leg.
            DOTween.Sequence().Append(transform.DOLocalRotate(Quaternion.identity.eulerAngles, jumpTime));
        }
    }

    [DisallowMultipleComponent]
    public sealed class BearTweenable : BearTweenable<BearTweenable>
    {
    }
}
