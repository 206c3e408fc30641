/*
 * Holds one in-app purchase product's data: store identifiers, USD price, flags and a reward
 * value. It also provides a display price that falls back to a dollar string built from priceUsd
 * until a store price is assigned.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Lanvinor
{
    public class LanvinorIapModel : DataItemBase
    {
        [Tooltip("product/store/reference name")]
        public string id;
        
        [Tooltip("store id/ProductIdentifier типа com.kurlykgames.noads")]
        public string bundleId;
        public float priceUsd;
        public bool noads;
        public bool vip;

        [Tooltip("что угодно: хард валюта / банки краски / картоха")]
        public int rewardInt;
        
        [Tooltip("что угодно: хард валюта / банки краски / картоха")]
        public string rewardString;
        
        [Tooltip("типа 10 UAH, берется из стора")]
        private string localizedPrice;

        public string LocalizedPrice
        {
            get
            {
                // The fallback is written into the field, so it is cached. With priceUsd 0.99 it
                // becomes "$0.99", and later changes to priceUsd do not alter it unless the setter
                // first stores null.
                if (localizedPrice.IsNullOrEmpty())
                {
                    localizedPrice = "$" + priceUsd;
                }
                
                return localizedPrice;
            }
            set { localizedPrice = value; }
        }
        
        public override string ToString()
        {
            return string.Format("[IapPreset id={0} bundleId={1} priceUsd={2} noads={3} vip={4} reward={5}, LocalizedPrice={6}]", id, bundleId, priceUsd, noads, vip, rewardInt, LocalizedPrice);
        }
    }
}
