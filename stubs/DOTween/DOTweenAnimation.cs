// Stand-in for DOTween Pro's DOTweenAnimation: a tween configured by fields, replayed on its own object by DORestart.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Move, LocalMove, Scale, Fade }

        public AnimationType animationType = AnimationType.Scale;
        public Vector3 endValueV3 = Vector3.one;
        public float endValueFloat = 1, duration = 1, delay;
        public int loops = 1;
        public LoopType loopType;
        Tween tween;

        public void DORestart()
        {
            tween?.Kill();
            tween = (animationType switch
            {
                AnimationType.Move => transform.DOMove(endValueV3, duration),
                AnimationType.LocalMove => transform.DOLocalMove(endValueV3, duration),
                AnimationType.Scale => transform.DOScale(endValueV3, duration),
                _ => GetComponent<CanvasGroup>().DOAlpha(endValueFloat, duration)
            }).SetDelay(delay).SetLoops(loops, loopType);
        }
    }
}
