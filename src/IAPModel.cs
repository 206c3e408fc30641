using UniRx;
using UnityEngine;


namespace Game
{
    /// <summary>
    /// Adds nothing of its own; it only extends LanvinorIapModel.
    /// </summary>
    public class IapModel: Lanvinor.LanvinorIapModel
    {
    }
}
