/*
 * Binds LanvinorPlatformServicesManager to this class, IapModel and RewardedAdModel, adding no
 * members.
 */
using UnityEngine;
using Lanvinor;
using UniRx;
using Sirenix.OdinInspector;
using UnityEngine.Events;

namespace Game
{
    [DisallowMultipleComponent]
    public class PlatformServicesManager : LanvinorPlatformServicesManager<PlatformServicesManager, IapModel, RewardedAdModel>
    {
    }
}
