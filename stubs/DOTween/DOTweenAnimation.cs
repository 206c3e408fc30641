// Stand-in for DOTween Pro's DOTweenAnimation: a scale-to-one tween over duration, replayed on its own object by DORestart.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        Tween tween;

        public void DORestart()
        {
            tween?.Kill();
            tween = transform.DOScale(Vector3.one, duration);
        }
    }
}
