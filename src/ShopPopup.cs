/*
 * Builds the shop icons once at init and refreshes them on demand. OnInit clones the template
 * under its own parent for each P.I.shopItems entry, naming the clone by item id and giving it the
 * item, and marks the shop tutorial complete whenever a transition to this popup starts. UpdateAll
 * must be called for the icons, the VIP price and the bundle button to reflect the save.
 */
using System.Collections.Generic;
using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The hat shop: one icon per shop item, made from the inactive template, and the VIP bundle button.
    /// </summary>
    public class ShopPopup<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        public Button closeBtn;
        public Button buyBundleBtn;
        public TextMeshProUGUI buyBundlePriceText;
        public ShopItemIcon iconTemplate;

        [FindObjectOfType]
        private PlatformServicesManager platformServicesM;
        private readonly List<ShopItemIcon> icons = new List<ShopItemIcon>();

        public bool IsShown => C.I.screenM.IsShown(ScreenID.ShopPopup);

        protected override void OnInit()
        {
            closeBtn.onClick.AddListener(Close);
            this.AddHandler<ScreenTransitionStartEvent>(e =>
            {
                if (e.to == ScreenID.ShopPopup)
                    C.I.saveM.save.shopTutorComplete = true;
            });

            foreach (var item in P.I.shopItems)
            {
                // The template stays inactive; each clone shares its parent and is activated only
                // after its Preset is set.
                var icon = Instantiate(iconTemplate, iconTemplate.transform.parent);
                icon.name = item.id;
                icon.Preset = item;
                icon.gameObject.SetActive(true);
                icons.Add(icon);
            }
        }

        public void Close()
        {
            if (IsShown)
                C.I.screenM.ClosePopup(ScreenID.ShopPopup);
        }

        public void UpdateAll()
        {
            icons.ForEach(i => i.UpdateView());
            buyBundlePriceText.text = platformServicesM.GetIapPresetById("vip").LocalizedPrice;
            // The bundle button stays usable only while VIP is not yet owned.
            buyBundleBtn.interactable = !C.I.saveM.save.vip.Value;
        }
    }

    [DisallowMultipleComponent]
    public sealed class ShopPopup : ShopPopup<ShopPopup> { }
}
