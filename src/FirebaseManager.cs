/*
 * Forwards game events to Firebase Analytics. OnInit turns collection on and registers one Handle
 * overload per event type. Each handler logs a named event with parameters taken from the event.
 * Screen transitions set the current screen instead of logging an event. When a save is applied,
 * the handler reads the first value of several saved observables and reports the equipped item and
 * the music setting.
 */
using System;
using Firebase.Analytics;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Lanvinor;

namespace Game {
	[DisallowMultipleComponent]
	public class FirebaseManager : LanvinorManager<FirebaseManager> {
		[FindObjectOfType]
		PlatformServicesManager gameServicesM;

		protected override void OnInit() {
			// Collection is enabled before any handler is registered, so the first forwarded event
			// is already collected.
			FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

			this.AddHandler<ScreenTransitionObscuredEvent>(Handle);
			this.AddHandler<LevelStartEvent>(Handle);
			this.AddHandler<LevelCompleteEvent>(Handle);
			this.AddHandler<EquipShopItemEvent>(Handle);
			this.AddHandler<ErrorShownEvent>(Handle);
			this.AddHandler<PlayerDieEvent>(Handle);

			this.AddHandler<SaveAppliedEvent>(Handle);
			this.AddHandler<BuyShopItemEvent>(Handle);
			
			this.AddHandler<IapPurchaseSuccessEvent>(Handle);
			
			this.AddHandler<AppStoreRateRefuseEvent>(Handle);
			this.AddHandler<AppStoreRatePostponeEvent>(Handle);
			this.AddHandler<AppStoreRateEmailFeedbackEvent>(Handle);
			this.AddHandler<AppStoreRateAgreeEvent>(Handle);

			this.AddHandler<AchievementUnlockedEvent>(Handle);
			
			this.AddHandler<TutorialCompleteEvent>(Handle);
		}

		void Handle(TutorialCompleteEvent e) {
			FirebaseAnalytics.LogEvent("tutorialComplete");
		}

		void Handle(AchievementUnlockedEvent e) {
			FirebaseAnalytics.LogEvent("achievement", 
				new Parameter("name", e.id)
			);
		}
		
		void Handle(AppStoreRateRefuseEvent e) {
			FirebaseAnalytics.LogEvent("rateRefuse"); 
		}

		void Handle(AppStoreRatePostponeEvent e) {
			FirebaseAnalytics.LogEvent("ratePostpone");
		}

		void Handle(AppStoreRateEmailFeedbackEvent e) {
			FirebaseAnalytics.LogEvent("rateEmailFeedback");
		}

		void Handle(AppStoreRateAgreeEvent e) {
			FirebaseAnalytics.LogEvent("rateAgree");
		}

		void Handle(IapPurchaseSuccessEvent e) {
		}
		
		void Handle(BuyShopItemEvent e) {
			// Shares the "updatePlayerData" name with the save-time reports, and the "reason"
			// parameter tells them apart.
			FirebaseAnalytics.LogEvent("updatePlayerData",
				new Parameter("reason", "buy hat"),
				new Parameter("location", ScreenID.ShopPopup),
				new Parameter("itemName", e.itemId)
			);
		}
		
		void Handle(SaveAppliedEvent e) {
			Save save = C.I.saveM.save;

			// Take(1) keeps only the first value each observable emits, and TakeUntilDestroy ends
			// the subscription if this component is destroyed before that value arrives.
			save.currency.Take(1).TakeUntilDestroy(this).Subscribe((_) => {});
			save.equippedShopItemId.Take(1).TakeUntilDestroy(this).Subscribe((id) => {
				// An empty or null id means nothing is equipped, and nothing is logged.
				if (id.NotIsNullOrEmpty()) {
					FirebaseAnalytics.LogEvent("updatePlayerData",
						new Parameter("reason", "equip hat"),
						new Parameter("location", ScreenID.ShopPopup),
						new Parameter("itemName", id)
					);
				}
			});
			save.noads.Take(1).TakeUntilDestroy(this).Subscribe((value) => {});
			save.vip.Take(1).TakeUntilDestroy(this).Subscribe((value) => {});
			// The music flag is sent as 1 for on and 0 for off, because the parameter is numeric.
			save.musicOn.Take(1).TakeUntilDestroy(this).Subscribe((value) => {
				FirebaseAnalytics.LogEvent("updatePlayerData",
					new Parameter("reason", "toggle music"),
					new Parameter("location", ScreenID.SettingsPopup),
					new Parameter("value", value ? 1 : 0)
				);
			});
		}

		void Handle(EquipShopItemEvent e) {
			FirebaseAnalytics.LogEvent("equip",
				new Parameter("equippedItem", e.itemId)
			);
		}

		void Handle(ErrorShownEvent e) {
			FirebaseAnalytics.LogEvent("errorShown",
				new Parameter("message", e.message)
			);
		}

		void Handle(LevelStartEvent e) {
			FirebaseAnalytics.LogEvent("levelStart",
				new Parameter("level", e.lvl)
			);
		}

		void Handle(LevelCompleteEvent e) {
			FirebaseAnalytics.LogEvent("levelComplete",
				new Parameter("level", e.lvl)
			);
		}

		void Handle(PlayerDieEvent e) {
			// A player death is reported as a failed attempt at level e.lvl.
			FirebaseAnalytics.LogEvent("levelFailed",
				new Parameter("level", e.lvl)
			);
		}

		void Handle(ScreenTransitionObscuredEvent e) {
			// The screen class argument is left empty, so only the screen name from e.to is
			// recorded.
			FirebaseAnalytics.SetCurrentScreen(e.to, String.Empty);
		}
	}
}
