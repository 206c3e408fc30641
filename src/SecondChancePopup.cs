/*
 * Show counts the offer in G.I, slows time to a preset scale, opens the popup and schedules Close
 * after a preset delay, tagged with this popup as tween target. Close is the one exit, shared by
 * the close button and that delayed call.
 */
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Offers a rewarded ad while the bear attacks; time runs slow until it closes after a few real seconds.
    /// </summary>
    public class SecondChancePopup<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        public Button closeBtn;
        public Button yesBtn;

        public bool IsShown => C.I.screenM.IsShown(ScreenID.SecondChancePopup);

        protected override void OnInit()
        {
            closeBtn.onClick.AddListener(Close);
        }

        public void Show()
        {
            G.I.secondChanceShownTimesCounter++;
            C.I.SetTimeScaleWithPhys(P.I.secondChanceTimeScale);
            C.I.screenM.GoTo(ScreenID.SecondChancePopup);
            DOVirtual.DelayedCall(P.I.secondChanceTime, Close).SetTarget(this);
        }

        public void Close()
        {
            // Whichever of the two closing paths comes second finds the popup gone and returns
            // without touching the time scale.
            if (!IsShown)
                return;
            // Cancels the pending delayed Close when the button closed the popup first.
            DOTween.Kill(this);
            C.I.screenM.ClosePopup(ScreenID.SecondChancePopup);
            C.I.SetTimeScaleWithPhys(1);
        }
    }

    [DisallowMultipleComponent]
    public sealed class SecondChancePopup : SecondChancePopup<SecondChancePopup> { }
}
