/*
 * Keeps the table's rigidbody start pose from init. _Reset makes the body kinematic, zeroes its
 * velocities and restores that pose. ShowDieAnim turns off kinematic so physics moves it.
 */
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game {
    public class Table<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        public Rigidbody rb;

        [DisableInEditorMode]
        [ShowInInspector]
        Vector3 rbInitPos;

        [DisableInEditorMode]
        [ShowInInspector]
        Quaternion rbInitRot;

        protected override void OnInit() {
            rbInitPos = rb.transform.position;
            rbInitRot = rb.transform.rotation;
        }

        public void _Reset() {
            // The body is made kinematic first, so physics cannot push it while its pose is
            // restored.
            rb.isKinematic = true;
            rb.velocity = rb.angularVelocity = Vector3.zero;

            rb.transform.position = rbInitPos;
            rb.transform.rotation = rbInitRot;
        }

        public void ShowDieAnim() {
            rb.isKinematic = false;
        }
    }

    [DisallowMultipleComponent]
    public sealed class Table : Table<Table> { }
}
