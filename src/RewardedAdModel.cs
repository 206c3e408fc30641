using UniRx;
using UnityEngine.Events;

namespace Game
{
    /// <summary>
    /// Adds nothing of its own; it only extends LanvinorRewardedAdModel.
    /// </summary>
    public class RewardedAdModel: Lanvinor.LanvinorRewardedAdModel
    {
    }
}
