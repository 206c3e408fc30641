// Stand-in for the phone's ad services (VoxelBusters NativePlugins): each call prints what it shows; a rewarded
// video completes as soon as it is shown.
using System;

namespace VoxelBusters.NativePlugins
{
    public static class Ads
    {
        public static void ShowBanner() => Console.WriteLine("ads banner shown");

        public static void HideBanner() => Console.WriteLine("ads banner hidden");

        public static void ShowInterstitial() => Console.WriteLine("ads interstitial shown");

        public static void ShowRewardedVideo(string placement, Action<bool> onFinished)
        {
            Console.WriteLine($"ads rewarded video {placement} shown, completed");
            onFinished(true);
        }
    }
}
