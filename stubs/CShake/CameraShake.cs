// Stand-in for CShake's CameraShake: keeps its distances and whether it is shaking; moves nothing.
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public float distance = 0.1f, appliedShakeDistance;
        bool shaking;

        public void Shake() => shaking = true;
        public void CancelShake() => shaking = false;
        public bool IsShaking() => shaking;
    }
}
