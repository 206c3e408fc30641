/*
 * Fills the main menu. UpdateView writes owned and total shop items, for example "3/10", along
 * with the current and best level. It shows the shop notification icon when something can be
 * bought or the shop tutorial is unfinished. It restarts the shop button's shine at location 0 and
 * plays it only when something can be bought.
 */
using System.Linq;
using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using Coffee.UIExtensions;
using UnityEngine.UI;
using UnityEngine;

namespace Game {
    public class MainMenuUi<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        public Button startBtn;
        public Button leaderboardBtn;
        public Button rateBtn;
        public Button shopBtn;
        public Button achBtn;
        public TextMeshProUGUI itemsCountText;
        public TextMeshProUGUI currentScoreText;
        public TextMeshProUGUI bestScoreText;
        public TextMeshProUGUI tapToStartText;
        public RectTransform shopNotificationIcon;

        protected override void OnInit() {
            
        }

        public void UpdateView() {
            var owned = P.I.shopItems.Count(i => i.IsOwned);
            var all = P.I.shopItems.Count;
            itemsCountText.text = $"{owned}/{all}";

            currentScoreText.text = C.I.saveM.save.level.Value.ToString();

            bestScoreText.ReplaceInt(C.I.saveM.save.bestLevel.Value);

            var canBuySomeShopItem = G.I.CanBuySomeShopItem;

            shopNotificationIcon.SetGOActive(canBuySomeShopItem || !C.I.saveM.save.shopTutorComplete);

            // The shine position is reset before play is set, so each refresh starts it from the
            // beginning.
            shopBtn.Get<UIShiny>().location = 0;
            shopBtn.Get<UIShiny>().play = canBuySomeShopItem;
        }
    }

    [DisallowMultipleComponent]
    public sealed class MainMenuUi : MainMenuUi<MainMenuUi> { }
}
