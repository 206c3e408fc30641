/*
 * Runs the gameplay loop by reacting to events posted by other components, with very little direct
 * polling. Scene objects are found through the FindObjectOfType attribute, and handlers are
 * registered in OnInit. Entering the Gameplay screen calls _Reset, which refills the ball count
 * and schedules the first spawn. A thrown ball leads through DragEndEvent to SpawnNextBallOrLoose
 * and a delayed SpawnBall. Scored cups raise CupScoredEvent, which returns a ball, changes alcohol
 * and moves to the next level once every cup is cleared. Running out of balls calls LooseGame,
 * which starts the bear attack, and the camera death animation then returns to the main menu.
 */
using System;
using System.Linq;
using DG.Tweening;
using Lanvinor;
using MovementEffects;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Game
{
    [DisallowMultipleComponent]
    public class GameManager : LanvinorManager<GameManager>
    {
        // VARIABLES

        [FindObjectOfType]
        private InputHandler inputHandler;
        [FindObjectOfType]
        private BallsHolder ballsHolder;
        [FindObjectOfType]
        private CupsHolder cupsHolder;
        [FindObjectOfType]
        private GameplayUi gameplayUi;
        [FindObjectOfType]
        private Bear bear;
        [FindObjectOfType]
        private Table table;
        [FindObjectOfType]
        private DieFx dieFx;
        /// <summary>
        /// Kept so _Reset and SpawnBall can kill the pending final-ball wait; at most one wait is
        /// tracked at a time.
        /// </summary>
        CoroutineHandle checkFinalBallScoredCoroutineHandle;
        /// <summary>
        /// Kept so a newer spawn request or a reset cancels a pending delayed spawn, leaving at
        /// most one ball spawn scheduled.
        /// </summary>
        CoroutineHandle ballSpawnCoroutineHandle;
        [FindObjectOfType]
        private GameplayCameraController gameplayCameraController;
        [FindObjectOfType]
        private ShopPopup shopPopup;
        [FindObjectOfType]
        private SecondChancePopup secondChancePopup;
        [FindObjectOfType]
        private CollectablesSpawner collectablesSpawner;
        [FindObjectOfType]
        private GameUi gameUi;
        [FindObjectOfType]
        private MainMenuUi mainMenuUi;
        [FindObjectOfType]
        private SettingsPopup settingsPopup;
        [FindObjectOfType]
        private PlatformServicesManager platformServicesM;
        [FindObjectOfType]
        private GDPRPopup gDPRPopup;

        // PROPERTIES

        private Save save => LanvinorSingletonMonoBehaviour<C>.I.saveM.save;
        private int Balls
        {
            // Reads and writes the reactive balls value, so each assignment also triggers the ball
            // count text refresh subscribed in OnInit.
            get => LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.balls.Value;
            set => LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.balls.Value = value;
        }

        // FUNCTIONS

        protected override void OnInit()
        {
            // Each event type is routed to the Handle overload of the same parameter type, so
            // adding an event requires both a line here and a matching overload below.
            this.AddHandler<DragEndEvent>(Handle);
            this.AddHandler<CupScoredEvent>(Handle);
            this.AddHandler<SaveAppliedEvent>(Handle);
            this.AddHandler<CupBallEnterLidEvent>(Handle);
            this.AddHandler<CupBallExitLidEvent>(Handle);
            this.AddHandler<BallHitBearPawEvent>(Handle);
            this.AddHandler<BallHitBearEvent>(Handle);
            this.AddHandler<BallLifeTimeOutEvent>(Handle);
            this.AddHandler<GameplayCameraDieAnimCompleteEvent>(Handle);
            this.AddHandler<GameplayCameraDieAnimMiddleReachedEvent>(Handle);
            this.AddHandler<ScreenTransitionStartEvent>(Handle);
            this.AddHandler<ScreenTransitionObscuredEvent>(Handle);
            this.AddHandler<ScreenTransitionEndEvent>(Handle);
            this.AddHandler<BearHitGameplayCameraEvent>(Handle);
            this.AddHandler<BearAttackAnimStartJumpEvent0>(Handle);
            this.AddHandler<BearAttackAnimStartJumpEvent1>(Handle);
            this.AddHandler<BearStateChangedEvent>(Handle);
            this.AddHandler<ShopItemIconClickEvent>(Handle);
            this.AddHandler<RewardedAdCompleteEvent>(Handle);
            this.AddHandler<BallHitCollectableCurrencyEvent>(Handle);
            this.AddHandler<BallHitCollectableBallEvent>(Handle);
            this.AddHandler<CupHolderSpawnAllEvent>(Handle);
            this.AddHandler<IapPurchaseSuccessEvent>(Handle);
            this.AddHandler<RestorePurchasesCompleteEvent>(Handle);
            this.AddHandler<RestorePurchasesFailedEvent>(Handle);
            this.AddHandler<AchievementUnlockedEvent>(Handle);
            this.AddHandler<AchievementProgressedEvent>(Handle);
            this.AddHandler<EscapeKeyUpOrBackBtnClickEvent>(Handle);
            this.AddHandler<IapPurchaseErrorEvent>(Handle);
            this.AddHandler<IapReceiveStoreProductsEvent>(Handle);

            // The rewarded ad id "secondChance" must match the id checked in the
            // RewardedAdCompleteEvent handler, or the revive never happens.
            secondChancePopup.yesBtn.onClick.AddListener(() => platformServicesM.RequestRewardedAd("secondChance"));

            // shopPopup
            shopPopup.buyBundleBtn.onClick.AddListener(()=>platformServicesM.TryToPurchaseByIapId("vip"));

            // gameUi
            gameUi.settingsBtn.onClick.AddListener(()=>LanvinorSingletonMonoBehaviour<C>.I.screenM.GoTo(ScreenID.SettingsPopup));

            // main menu
            mainMenuUi.startBtn.onClick.AddListener(() => LanvinorSingletonMonoBehaviour<C>.I.screenM.GoTo(ScreenID.Gameplay));
            mainMenuUi.leaderboardBtn.onClick.AddListener(platformServicesM.GameCenterShowLeaderboard);
            mainMenuUi.achBtn.onClick.AddListener(platformServicesM.GameCenterShowAchievements);
            mainMenuUi.rateBtn.onClick.AddListener(platformServicesM.RequestAppStoreRate);
            mainMenuUi.shopBtn.onClick.AddListener(() => LanvinorSingletonMonoBehaviour<C>.I.screenM.GoTo(ScreenID.ShopPopup));

            settingsPopup.musicToggle.onValueChanged.AddListener(value =>
            {
                Log.Important($"settingsPopup.musicToggle.onValueChanged {value}");

                var x = FindObjectsOfType<UnityEngine.EventSystems.EventSystem>();
                if (x.Length>1)
                {
                    Log.Error("AAAAAAAAAAAAAAAAAAA");
                }

                save.musicOn.Value = value;
                settingsPopup.UpdateMusicToggleView();
            });
            settingsPopup.restorePurchasesBtn.onClick.AddListener(platformServicesM.RestorePurchases);
            settingsPopup.policySettingsBtn.onClick.AddListener(gDPRPopup.ShowSettings);
            settingsPopup.termsConditionsBtn.onClick.AddListener(() => Application.OpenURL(GameStatic.termsOfUseUrl));
            settingsPopup.privacyPolicyBtn.onClick.AddListener(() => Application.OpenURL(GameStatic.privacyPolicyUrl));

            // Refreshes the count shown on the current ball whenever the remaining balls change;
            // the null check covers moments when no ball is spawned.
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.balls.AsObservable().Subscribe(_ =>
            {
                ballsHolder.ball?.UpdateCountText();
            });

            // Maps alcohol to the bear's drunk level: below 50 is Sober, 50 to 74 is Drunk, 75 and
            // up is VeryDrunk; for example 60 gives Drunk. The two ifs are not chained, but their
            // ranges do not overlap, so exactly one level is set.
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.alcohol.AsObservable().Subscribe(value =>
            {
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.UpdateDrunkSettings();

                if (value < 50)
                    bear.DrunkLevel = BearDrunkLevel.Sober;
                if (value >= 50 && value < 75)
                    bear.DrunkLevel = BearDrunkLevel.Drunk;
                else if (value >= 75)
                    bear.DrunkLevel = BearDrunkLevel.VeryDrunk;

                // Runs after UpdateDrunkSettings so the camera effect reads the setting it just
                // recomputed.
                gameplayCameraController.UpdateDrunkFx(LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.currPlayerDrunkSetting);
            });
        }

        /// <summary>
        /// Restores a fresh level state; it is called each time the Gameplay screen is obscured by
        /// a transition, both on a new run and after a second chance.
        /// </summary>
        private void _Reset()
        {
            Log.Verbose("GameplayManager _Reset");

            // Killing both coroutines first stops a spawn or loss check left over from the
            // previous round from firing into the new one.
            Timing.KillCoroutines(ballSpawnCoroutineHandle);
            Timing.KillCoroutines(checkFinalBallScoredCoroutineHandle);

            inputHandler.enabled = false;

            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.isShowingLooseGame = false;
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.lashChanceCollectableBallSpawned = false;
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.soberingCupSpawnSafeBoundCounter = 0;

            // The holder must drop its ball before SpawnNextBallOrLoose, which returns early while
            // a ball is present, and Balls must already be refilled so the spawn branch is taken.
            ballsHolder._Reset();
            Balls = LanvinorSingletonScriptableObject<P>.I.ball.initBallsCount;

            SpawnNextBallOrLoose();
            collectablesSpawner.Dispose();
            cupsHolder._Reset();
            cupsHolder.SpawnAll();
            gameplayUi._Reset();
            table._Reset();
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.missedBallsInCurrLvl = 0;
            gameplayCameraController._Reset();
            // Setting Alcohol to 0 goes through the alcohol subscription, so the bear returns to
            // Sober and the camera drunk effect is cleared.
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.Alcohol = 0;
            bear._Reset();
            dieFx._Reset();
            LanvinorSingletonMonoBehaviour<C>.I.SetTimeScaleWithPhys(1);

            gameUi.settingsBtn.interactable = true;
            gDPRPopup.Close();

            var wasTutComplete = save.tutorialComplete;
            // The tutorial shows while playrunNum is at most showTutorialUntilPlayrunNum; with a
            // threshold of 2, runs 1 and 2 show it and run 3 marks it complete.
            save.tutorialComplete = save.playrunNum > LanvinorSingletonScriptableObject<P>.I.showTutorialUntilPlayrunNum;
            gameplayUi.tutorial.SetGOActive(!save.tutorialComplete);

            // TutorialCompleteEvent fires only on the run where the flag turns from false to true,
            // not on every later reset.
            if (save.tutorialComplete && !wasTutComplete)
                this.AddEvent<TutorialCompleteEvent>();
        }

        private void Handle(SaveAppliedEvent e)
        {
            // Adds a cloned preset for every achievement id the loaded save lacks, so saves made
            // before an achievement existed still track it.
            LanvinorSingletonScriptableObject<P>.I.achievements.ForEach(preset =>
            {
                if (!save.GetAchById(preset.id))
                    save.achievements.Add(preset.OdinClone());
            });

            save.currency.AsObservable().Subscribe(_ =>
            {
                Log.Gameplay($"save.currency.Value={save.currency.Value}");
                gameUi.currencyText.text = save.currency.Value.ToString();
                mainMenuUi.UpdateView();
            });

            save.equippedShopItemId.AsObservable().Subscribe(_ =>
            {
                bear.UpdateHat();
                shopPopup.UpdateAll();
            });

            save.level.AsObservable().Subscribe(lvl =>
            {
                // Levels are stored zero-based, so level 0 is displayed as 1.
                gameplayUi.lvlText.ReplaceInt(lvl + 1);
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.UpdateLevelSettings();

                // Achievement progress is the level divided by each condition; at level 5 an
                // achievement with conditionInt 10 gets 0.5. It is only updated while the level is
                // a new best and not 0.
                if (LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.NewBestScore && lvl != 0)
                {
                    gameplayUi.bestScoreIcon.SetGOActiveTrue();
                    save.achievements.ForEach(ach => ach.Progress01 = lvl / (ach.conditionInt * 1f));
                }
                else
                {
                    gameplayUi.bestScoreIcon.SetGOActiveFalse();
                }
            });

            // Buying noads hides the banner at once; the view is refreshed for both values.
            save.noads.AsObservable().Subscribe(value =>
            {
                mainMenuUi.UpdateView();

                if (value)
                {
                    platformServicesM.HideBannerAd();
                    platformServicesM.RemoveAds();
                }
            });

            // vip marks every shop item as owned; turning vip off does not take ownership back.
            save.vip.AsObservable().Subscribe(value =>
            {
                if (value)
                    LanvinorSingletonScriptableObject<P>.I.shopItems.ForEach(i => i.IsOwned = true);
                
                mainMenuUi.UpdateView();
                shopPopup.UpdateAll();
            });

            save.musicOn.AsObservable().Subscribe(value =>
            {
                // Sets the toggle without raising its event, so loading the save does not re-enter
                // the toggle listener in OnInit and write the value back.
                settingsPopup.musicToggle.SetValueWithoutEvent(value);
                settingsPopup.UpdateMusicToggleView();
                AudioController.SetGlobalVolume(value ? 1:0);
            });

            // Ads are requested right after the save is applied, only while noads is false.
            if (!save.noads.Value)
            {
                platformServicesM.ShowBannerAd();
                platformServicesM.ShowInterstitialAd();
            }
        }

        /// <summary>
        /// The back action quits from the main menu; elsewhere it closes the shop and second chance
        /// popups, then toggles settings, but opens them only during Gameplay.
        /// </summary>
        private void Handle(EscapeKeyUpOrBackBtnClickEvent e)
        {
            if (LanvinorSingletonMonoBehaviour<C>.I.screenM.Current == ScreenID.MainMenu)
            {
                Application.Quit();
                return;
            }

            shopPopup.Close();
            secondChancePopup.Close();

            if (settingsPopup.IsShown)
            {
                settingsPopup.Close();
            }
            else if (LanvinorSingletonMonoBehaviour<C>.I.screenM.Current == ScreenID.Gameplay)
            {
                settingsPopup.Show();
            }
        }

        private void Handle(AchievementUnlockedEvent e)
        {
            var ach = save.GetAchById(e.id);
            platformServicesM.GameCenterSetActievementProgress0100(ach.id, ach.Progress0100);
        }

        private void Handle(AchievementProgressedEvent e)
        {
            var ach = save.GetAchById(e.id);
            platformServicesM.GameCenterSetActievementProgress0100(ach.id, ach.Progress0100); 
        }

        /// <summary>
        /// Rebuilds flags from the store's owned list; only the ids "noads" and "vip" are
        /// recognised, and nothing is cleared for products missing from the list.
        /// </summary>
        private void Handle(RestorePurchasesCompleteEvent e)
        {
            foreach (var iap in platformServicesM.ownedIaps)
            {
                if (iap.id == "noads")
                    save.noads.Value = true;

                if (iap.id == "vip")
                    save.vip.Value = true;
            }
        }
        
        private void Handle(IapReceiveStoreProductsEvent e) => shopPopup.UpdateAll();
        private void Handle(IapPurchaseErrorEvent e) => AudioController.Play("app error");
        private void Handle(RestorePurchasesFailedEvent e) => AudioController.Play("app error");

        /// <summary>
        /// A vip purchase also sets noads, so the banner is hidden through the noads subscription.
        /// </summary>
        private void Handle(IapPurchaseSuccessEvent e)
        {
            if (e.id == "noads")
            {
                save.noads.Value = true;
            }
            else if (e.id == "vip")
            {
                save.noads.Value = true;
                save.vip.Value = true;
            }

            AudioController.Play("buy iap");
        }

        private void Handle(CupHolderSpawnAllEvent e)
        {
            collectablesSpawner.DecideIfShouldSpawn();
            this.AddEvent<LevelStartEvent>(new LevelStartEvent { lvl = save.level.Value });
        }

        private void Handle(BallHitCollectableCurrencyEvent e) {
            e.collectable.Collect();
            save.currency.Value += e.collectable.value;
            gameplayUi.ShowCurrencyCollected(e.collectable, e.collectable.value);
            AudioController.Play("collect currency");
        }

        private void Handle(BallHitCollectableBallEvent e)
        {
            e.collectable.Collect();
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.balls.Value += e.collectable.value;
            AudioController.Play("collect ball");
        }

        /// <summary>
        /// For "unlockShopItem", rewardString was filled in by the shop icon handler just before
        /// the ad was requested; that order is what tells this handler which item to grant.
        /// </summary>
        private void Handle(RewardedAdCompleteEvent e)
        {
            var ad = platformServicesM.GetAdPresetById(e.id);

            if (ad.id == "unlockShopItem")
            {
                save.ownedShopItemIds.AddUnique(ad.rewardString);
                save.equippedShopItemId.Value = ad.rewardString;
                AudioController.Play("hat buy");
            }
            else if (ad.id == "secondChance")
            {
                // Revives by clearing the bear's attack state and moving to Gameplay with an
                // instant transition; the transition handler then calls _Reset, and level progress
                // is kept unless the transition starts from MainMenu or None.
                bear.State = Bear.AiState.None;
                secondChancePopup.Close();
                LanvinorSingletonMonoBehaviour<C>.I.screenM.GoTo(ScreenID.Gameplay, withInstantTransition:true);
            }
            
        }

        /// <summary>
        /// A click on an equipped item unequips it. On an unequipped item, the first branch that
        /// applies wins: equip if owned, request an ad if the item is unlocked by video, buy with
        /// currency if CanBuy, otherwise show the shortfall.
        /// </summary>
        private void Handle(ShopItemIconClickEvent e)
        {
            if (e.icon.Preset.Equipped == false)
            {
                if (e.icon.Preset.IsOwned)
                {
                    e.icon.Preset.Equipped = true;
                    shopPopup.UpdateAll();
                    AudioController.Play("click");
                }
                else if (e.icon.Preset.videoAd)
                {
                    var ad = platformServicesM.GetAdPresetById("unlockShopItem");
                    ad.rewardString = e.icon.Preset.id;
                    platformServicesM.RequestRewardedAd("unlockShopItem");
                }
                else if (e.icon.Preset.CanBuy)
                {
                    // Currency is deducted here, without another check, because CanBuy was already
                    // tested.
                    save.currency.Value -= e.icon.Preset.price;
                    e.icon.Preset.IsOwned = true;
                    e.icon.Preset.Equipped = true;
                    shopPopup.UpdateAll();
                    this.AddEvent<BuyShopItemEvent>(new BuyShopItemEvent { itemId = e.icon.Preset.id });
                    AudioController.Play("hat buy");
                }
                else
                {
                    // The dialog shows the missing amount; with price 100 and currency 30 it asks
                    // for 70 more.
                    platformServicesM.ShowNativeDialogWithOneBtn("Not enought diamonds", $"Collect {e.icon.Preset.price - save.currency.Value} more diamonds", "Ok");
                    AudioController.Play("app error");
                }
            }
            else
            {
                e.icon.Preset.Equipped = false;
                AudioController.Play("click");
            }
        }

        private void Handle(BearStateChangedEvent e)
        {
            gameplayCameraController.OnBearChangeState(e);
        }

        /// <summary>
        /// Starts a new run from level 0 and lets the second chance be offered again.
        /// </summary>
        private void ResetCurrentGameProgress()
        {
            save.level.Value = 0;
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.secondChanceShownTimesCounter = 0;
        }

        private void Handle(ScreenTransitionEndEvent e)
        {
            
        }

        private void Handle(ScreenTransitionObscuredEvent e)
        {
            if (e.to == ScreenID.Gameplay)
            {
                // Only a run started from the menu or from app start resets progress and counts a
                // new playrun; any other entry into Gameplay keeps the current level. The playrun
                // is counted before _Reset so the tutorial check sees the new number.
                if (e.from == ScreenID.MainMenu || e.from == Lanvinor.ScreenID.None)
                {
                    ResetCurrentGameProgress();
                    save.playrunNum++;
                }

                _Reset();
                AudioController.PlayMusic("gameplay");
            }
            else if (e.to == ScreenID.MainMenu)
            {
                gameUi.settingsBtn.interactable = true;
                // The bear is only reset when leaving Gameplay; then it is switched to its menu
                // behaviour in either case.
                if (e.from == ScreenID.Gameplay)
                {
                    bear._Reset();
                }

                bear.State = Bear.AiState.MainMenu;
                mainMenuUi.UpdateView();
                AudioController.PlayMusic("main menu");
            }
        }

        private void Handle(ScreenTransitionStartEvent e)
        {
            if (e.to == ScreenID.ShopPopup)
            {
                shopPopup.UpdateAll();
            }

            if (e.from == ScreenID.ShopPopup)
            {
                mainMenuUi.UpdateView();
            }
        }

        private void Handle(BallLifeTimeOutEvent e)
        {
            // Balls thrown on a previous level can time out after a level change; they are not
            // counted against the new level.
            if(e.ball.spawnedOnLvl == save.level.Value)
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.missedBallsInCurrLvl++;
        }

        private void Handle(BallHitBearPawEvent e)
        {
            e.bearPaw.ReleaseTargets();
        }

        private void Handle(BallHitBearEvent e)
        {
            bear.DecideAfterBallHit(e.bearCol);
        }

        private void Handle(CupBallExitLidEvent e)
        {
            if (LanvinorSingletonScriptableObject<P>.I.ball.changePhysWhenCloseToCup)
                e.ball.SetDefaultPhys();
        }

        private void Handle(CupBallEnterLidEvent e)
        {
            if (LanvinorSingletonScriptableObject<P>.I.ball.changePhysWhenCloseToCup)
                e.ball.SetCloseToCupPhys();
        }

        private void Handle(CupScoredEvent e)
        {
            // Scores that land after a loss has begun are ignored, so a late cup cannot refund a
            // ball or change alcohol during the death sequence.
            if (LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.isShowingLooseGame)
                return;

            // Every scored cup refunds one ball, which is what lets the final-ball wait in
            // SpawnNextBallOrLoose spawn again instead of losing.
            Balls++;
            gameplayUi.ShowCupScoredText(e.cup, 1);
            ballsHolder.Dispose(e.ball);
            
            // When the last cup is cleared the level advances and new cups are spawned; otherwise
            // the bear decides whether to cover cups.
            if (cupsHolder.AllCleared)
                OnAllCupsCleared();
            else
                bear.DecideToCoverOrUncoverCups();

            // Sobering cups lower alcohol by achoholReductionPerSoberingCup and normal cups raise
            // it by alcoholPerCup, both passing through the alcohol subscription.
            if (e.cup.isSobering)
            {
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.Alcohol -= LanvinorSingletonScriptableObject<P>.I.achoholReductionPerSoberingCup;
                AudioController.Play("sobering cup scored");
            }
            else
            {
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.Alcohol += LanvinorSingletonScriptableObject<P>.I.alcoholPerCup;
                AudioController.Play("cup scored");
            }
        }

        private void Handle(DragEndEvent e)
        {
            // Only accepted drags throw, and only while a ball is held.
            if (e.accepted && ballsHolder.ball)
            {
                ThrowBall(e.throwBallData);
                SpawnNextBallOrLoose();
            }
        }

        private void ThrowBall(ThrowBallData throwBallData)
        {
            gameplayUi.tutorial.SetGOActiveFalse();
            gameplayCameraController.PunchFovFx();
            ballsHolder.Throw(throwBallData);
            // Input stays off until SpawnBall's delayed callback hands over the next ball.
            inputHandler.enabled = false;
            AudioController.Play("ball throw");
        }

        /// <summary>
        /// With balls left a spawn is scheduled. With none, it polls every 0.1 s for the configured
        /// wait in case the last throw scores and refunds a ball. When the wait ends it loses if
        /// Balls is still 0, or spawns if a ball was refunded and none is held.
        /// </summary>
        private void SpawnNextBallOrLoose()
        {
            if (ballsHolder.ball)
                return;

            if (Balls > 0)
                SpawnBall();
            else
            {
                checkFinalBallScoredCoroutineHandle = Timing.CallPeriodically(LanvinorSingletonScriptableObject<P>.I.ball.timeToWaitForFinalCupScoredIfFinalBallWasThrown, 0.1f, () =>
                {
                    if(Balls > 0)
                       SpawnBall();
                }, () =>
                {
                    if (Balls == 0)
                        LooseGame();
                    else if(ballsHolder.ball == null)
                        SpawnBall(); 
                });
            }
        }

        /// <summary>
        /// Cancels the final-ball wait and any earlier pending spawn, so repeated calls still yield
        /// one ball. After spawnDelay it takes a ball from the count; with 3 left, the spawned ball
        /// leaves 2.
        /// </summary>
        private void SpawnBall()
        {
            Timing.KillCoroutines(checkFinalBallScoredCoroutineHandle);
            Timing.KillCoroutines(ballSpawnCoroutineHandle);
            ballSpawnCoroutineHandle = Timing.CallDelayed(LanvinorSingletonScriptableObject<P>.I.ball.spawnDelay, () =>
            {
                Balls--;
                ballsHolder.Spawn();
                inputHandler.enabled = true;
                bear.DecideAfterBallSpawned();
            });
        }

        private void OnAllCupsCleared()
        {
            Log.Gameplay("OnAllCupsCleared / next level");

            collectablesSpawner.Dispose();
            // The completion event carries the level just finished, because the increment happens
            // afterwards; that increment also fires the level subscription.
            this.AddEvent<LevelCompleteEvent>(new LevelCompleteEvent { lvl = save.level.Value });
            bear.DecideAfterAllCupsCleared();
            LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.missedBallsInCurrLvl = 0;

            save.level.Value++;
            cupsHolder.SpawnAll();
        }

        /// <summary>
        /// Guarded by isShowingLooseGame, so repeated calls during one death sequence do nothing.
        /// Clearing ballsHolder.ball and disabling input stop further throws.
        /// </summary>
        public void LooseGame()
        {
            if (!LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.isShowingLooseGame)
            {
                Log.Gameplay("LooseGame");

                gameUi.settingsBtn.interactable = false;
                settingsPopup.Close();

                this.AddEvent<LevelFailedEvent>(new LevelFailedEvent { lvl = save.level.Value });
                ballsHolder.ball = null;
                LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.isShowingLooseGame = true;
                inputHandler.enabled = false;
                gameplayCameraController.PrepareToDie();
                // The attack state starts the sequence that ends with ManagerUpdate raising
                // BearHitGameplayCameraEvent.
                bear.State = Bear.AiState.Attack;
            }
        }

        private void Handle(BearAttackAnimStartJumpEvent0 e)
        {
            cupsHolder.ShowDieAnim();
            table.ShowDieAnim();
        }

        private void Handle(BearAttackAnimStartJumpEvent1 e)
        {
            AudioController.StopMusic(1f);

            // The second chance is offered mid-attack, only when CanShowSecondChance allows it.
            if (LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.CanShowSecondChance)
                secondChancePopup.Show();
        }

        private void Handle(BearHitGameplayCameraEvent e)
        {
            dieFx.ShowOverlay();
            dieFx.ballsParticles.Play();
            gameplayCameraController.ShowDieAnim();
            AudioController.Play("bear hit table");
        }

        /// <summary>
        /// Ends the death sequence: reports the death, records the best score before leaving, then
        /// returns to the main menu.
        /// </summary>
        private void Handle(GameplayCameraDieAnimCompleteEvent e)
        {
            this.AddEvent<PlayerDieEvent>(new PlayerDieEvent { lvl = save.level.Value });

            secondChancePopup.Close();
            ProcessBestScore();
            LanvinorSingletonMonoBehaviour<C>.I.screenM.GoTo(ScreenID.MainMenu);

            ShowInterstitialIfPossible();
        }

        /// <summary>
        /// Shows an interstitial every playrunsPerIntersitialAd runs unless noads is set. With a
        /// value of 3, runs 3, 6 and 9 show one; run 0 is excluded explicitly.
        /// </summary>
        private void ShowInterstitialIfPossible()
        {
            bool condition0 = !LanvinorSingletonMonoBehaviour<C>.I.saveM.save.noads.Value;
            bool condition1 = LanvinorSingletonMonoBehaviour<C>.I.saveM.save.playrunNum != 0;
            bool condition2 = LanvinorSingletonMonoBehaviour<C>.I.saveM.save.playrunNum % LanvinorSingletonScriptableObject<P>.I.playrunsPerIntersitialAd == 0;

            if (condition0 && condition1 && condition2)
                platformServicesM.ShowInterstitialAd(); 
        }

        private void ProcessBestScore()
        {
            // Keeps the higher of the stored best and the level reached, and reports to the
            // leaderboard only when NewBestScore holds.
            save.bestLevel.Value = Mathf.Max(save.bestLevel.Value, save.level.Value);

            if (LanvinorSingletonAutoInstansiatableMonoBehavior<G>.I.NewBestScore)
                platformServicesM.GameCenterReportScore(save.level.Value);
        }

        private void Handle(GameplayCameraDieAnimMiddleReachedEvent e)
        {
            dieFx.cupsParticles.Play();
        }

        public override void ManagerUpdate()
        {
            // While the camera's big collider is on, each update checks whether the bear has moved
            // past local z 1. Disabling the collider makes BearHitGameplayCameraEvent fire once
            // per attack.
            if (gameplayCameraController.bigCollider.enabled)
            {
                if (bear.animator.transform.localPosition.z > 1)
                {
                    gameplayCameraController.bigCollider.enabled = false;
                    this.AddEvent<BearHitGameplayCameraEvent>(new BearHitGameplayCameraEvent());
                }
            }
        }
    }
}
