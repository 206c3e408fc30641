/*
 * Generic manager over the Billing, Ads, GameServices and NativeDialogs calls, configured with
 * lists of IAP and rewarded-ad models. On init it asks the store for every IAP product and copies
 * the localized prices back onto the models. Purchases and restores add models to ownedIaps.
 * Purchase, restore, rewarded-ad, rating and dialog outcomes are reported as LanvinorEvents rather
 * than return values, so screens react by listening for those event types. Banner and interstitial
 * ads stop showing once RemoveAds has been called.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using VoxelBusters.NativePlugins;

namespace Lanvinor
{
    /// <summary>
    /// The game's store, ads, game services and native dialogs, answered with the platform events. An IAP's
    /// store product id is its bundleId, or its id when that is empty.
    /// </summary>
    public class LanvinorPlatformServicesManager<T, TIap, TAd> : LanvinorManager<T>
        where T : SerializedMonoBehaviour where TIap : LanvinorIapModel where TAd : LanvinorRewardedAdModel
    {
        /// <summary>
        /// The catalogue; OnInit relies on its order matching the store's reply.
        /// </summary>
        public List<TIap> iaps = new List<TIap>();
        public List<TAd> rewardedAds = new List<TAd>();
        /// <summary>
        /// Grows through purchase and restore and is never emptied here; AddUnique keeps each model
        /// at most once.
        /// </summary>
        public List<TIap> ownedIaps = new List<TIap>();
        bool adsRemoved;

        public TIap GetIapPresetById(string id) => iaps.Find(i => i.id == id);

        public TAd GetAdPresetById(string id) => rewardedAds.Find(i => i.id == id);

        /// <summary>
        /// Example: an IAP with id coins and an empty bundleId is sold as coins; with bundleId
        /// pack_a it is sold as pack_a.
        /// </summary>
        static string ProductId(TIap iap) => iap.bundleId.IsNullOrEmpty() ? iap.id : iap.bundleId;

        protected override void OnInit()
        {
            // Both request arrays follow the iaps order and prices are written back by index, so
            // products[i] must belong to iaps[i]; if fewer products come back, the remaining IAPs
            // keep their old price.
            var products = Billing.RequestProducts(iaps.Select(ProductId).ToArray(), iaps.Select(i => i.priceUsd).ToArray());
            for (var i = 0; i < products.Length; i++)
                iaps[i].LocalizedPrice = products[i].localizedPrice;
            // Listeners receive this after every returned LocalizedPrice has been written.
            this.AddEvent(new IapReceiveStoreProductsEvent());
        }

        public void TryToPurchaseByIapId(string id)
        {
            // The id must exist in iaps, since the lookup gives null otherwise.
            var iap = GetIapPresetById(id);
            if (Billing.Buy(ProductId(iap)))
            {
                ownedIaps.AddUnique(iap);
                // The event carries the model id, not the store product id.
                this.AddEvent(new IapPurchaseSuccessEvent { id = id });
            }
            else
            {
                this.AddEvent(new IapPurchaseErrorEvent { id = id });
            }
        }

        public void RestorePurchases()
        {
            var restored = Billing.Restore();
            // Store ids are mapped back to models through ProductId, so restored products that
            // match no model in iaps are ignored.
            iaps.Where(i => restored.Contains(ProductId(i))).ToList().ForEach(ownedIaps.AddUnique);
            // Any restored product counts as success; an empty result raises the failed event.
            this.AddEvent(restored.Length > 0 ? new RestorePurchasesCompleteEvent() : (object)new RestorePurchasesFailedEvent());
        }

        public void RequestRewardedAd(string id)
        {
            // An event is raised only when the callback reports completion; otherwise nothing is
            // raised.
            Ads.ShowRewardedVideo(id, completed =>
            {
                if (completed)
                    this.AddEvent(new RewardedAdCompleteEvent { id = id });
            });
        }

        public void ShowBannerAd()
        {
            if (!adsRemoved)
                Ads.ShowBanner();
        }

        /// <summary>
        /// Hiding ignores adsRemoved, so a banner can still be hidden after ads were removed.
        /// </summary>
        public void HideBannerAd() => Ads.HideBanner();

        public void ShowInterstitialAd()
        {
            if (!adsRemoved)
                Ads.ShowInterstitial();
        }

        public void RemoveAds() => adsRemoved = true;

        public void GameCenterShowLeaderboard() => GameServices.ShowLeaderboard();

        public void GameCenterShowAchievements() => GameServices.ShowAchievements();

        public void GameCenterReportScore(int score) => GameServices.ReportScore(score);

        public void GameCenterSetActievementProgress0100(string id, float progress) => GameServices.ReportProgress(id, progress);

        public void RequestAppStoreRate()
        {
            // Each answer maps to one event; any value other than the three listed maps to the
            // email-feedback event.
            NativeDialogs.ShowRateApp("Enjoying the game?", "Please rate it in the store", answer => this.AddEvent(answer switch
            {
                RateAppAnswer.Rate => (object)new AppStoreRateAgreeEvent(),
                RateAppAnswer.Later => new AppStoreRatePostponeEvent(),
                RateAppAnswer.No => new AppStoreRateRefuseEvent(),
                _ => new AppStoreRateEmailFeedbackEvent()
            }));
        }

        public void ShowNativeDialogWithOneBtn(string title, string message, string btn)
        {
            NativeDialogs.Show(title, message, new[] { btn });
            // Raised after every one-button dialog, whatever its content, carrying only the
            // message.
            this.AddEvent(new ErrorShownEvent { message = message });
        }
    }
}
