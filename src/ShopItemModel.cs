/*
 * Describes one shop item and maps its owned and worn state onto the current save by id, so the
 * item itself stores neither. Setting Equipped to true replaces whatever id was worn and raises
 * EquipShopItemEvent; setting it false clears the save only while this item is the one worn.
 */
using Lanvinor;

namespace Game
{
    /// <summary>
    /// A hat in the shop; its owned and worn state live in the save.
    /// </summary>
    public class ShopItemModel : DataItemBase
    {
        public string id;
        public int price;
        public bool videoAd;

        private Save save => C.I.saveM.save;

        public bool IsOwned
        {
            get => save.ownedShopItemIds.Contains(id);
            set
            {
                if (value)
                    save.ownedShopItemIds.AddUnique(id);
                else
                    save.ownedShopItemIds.Remove(id);
            }
        }

        public bool Equipped
        {
            get => save.equippedShopItemId.Value == id;
            set
            {
                if (value)
                {
                    save.equippedShopItemId.Value = id;
                    this.AddEvent(new EquipShopItemEvent { itemId = id });
                }
                else if (Equipped)
                {
                    save.equippedShopItemId.Value = "";
                }
            }
        }

        /// <summary>
        /// Items sold for a video ad never pass this check, whatever the currency.
        /// </summary>
        public bool CanBuy => !IsOwned && !videoAd && save.currency.Value >= price;
    }
}
