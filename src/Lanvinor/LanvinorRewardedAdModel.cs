using System;

namespace Lanvinor
{
    [Serializable]
    public class LanvinorRewardedAdModel : DataItemBase
    {
        public string id;

        /// <summary>
        /// What the ad grants, e.g. the id of the shop item it unlocks.
        /// </summary>
        public string rewardString;
    }
}
