using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// One hat in the shop: a button that raises ShopItemIconClickEvent and a label with the hat's state.
    /// </summary>
    public class ShopItemIcon<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        public Button btn;
        public TextMeshProUGUI stateText;

        public ShopItemModel Preset { get; set; }

        protected override void OnInit()
        {
            btn.onClick.AddListener(() => this.AddEvent(new ShopItemIconClickEvent { icon = this as ShopItemIcon }));
        }

        public void UpdateView()
        {
            stateText.text = Preset.Equipped ? "equipped" : Preset.IsOwned ? "owned" : Preset.videoAd ? "video" : Preset.price.ToString();
        }
    }

    [DisallowMultipleComponent]
    public sealed class ShopItemIcon : ShopItemIcon<ShopItemIcon> { }
}
