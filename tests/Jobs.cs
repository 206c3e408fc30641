/*
 * Plays the game scene through the helpers in Play. Each test starts a fresh game with NewGame,
 * drives it with input lines through Do, ThrowAt and Wait, then checks scene objects, the save
 * reached through Saved, and the text logged to Output. Output builds up within a test until Clear
 * or the next NewGame or Restart replaces it, so a DoesNotContain only covers what was logged
 * since then. NewGame turns off bear covering and collectables. Tests that need them set the
 * chances on P.I after NewGame and before StartRun.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    // One test per job of the game, played through the scene that example/ builds.
    public class Jobs
    {
        [Fact]
        public void Consent_ShownOnFirstStart_SkippedLater_TogglesKept()
        {
            // Without the consent flag in PlayerPrefs, the popup opens on its consent page.
            // toggle0 is switched in the settings page so its saved state can be checked after the
            // restart.
            NewGame(consented: false);
            var gdpr = Find<GDPRPopup>();
            Assert.True(gdpr.IsShown && gdpr.conscent.gameObject.activeSelf);
            Do("click conscent/settingsBtn", "click toggle0", "click saveSettingsBtn");
            Assert.True(gdpr.IsShown && gdpr.conscent.gameObject.activeSelf); // saving settings is no consent
            Do("click acceptBtn");
            Assert.False(gdpr.IsShown);
            // Restart quits so the save is written, then reloads the same folder with a fresh
            // Output, so the DoesNotContain below only sees the second start.
            Restart();
            gdpr = Find<GDPRPopup>();
            Assert.False(gdpr.IsShown);
            Assert.DoesNotContain("ShowConscent", Output);
            // toggle0 was switched off before accepting and stays off after the reload; toggle1
            // was left alone and is expected on.
            Assert.False(gdpr.toggle0.isOn);
            Assert.True(gdpr.toggle1.isOn);
        }

        [Fact]
        public void MainMenu_ShowsScoresShopStateAndDancingBear()
        {
            NewGame();
            var menu = Find<MainMenuUi>();
            Assert.Equal(ScreenID.MainMenu, C.I.screenM.Current);
            Assert.True(menu.gameObject.activeSelf);
            Assert.False(Find<GameplayUi>().gameObject.activeSelf);
            Assert.Equal(Bear.AiState.MainMenu, Find<Bear>().State);
            // A new save owns none of the four shop items and has best level 0.
            Assert.Equal("0/4", menu.itemsCountText.text);
            Assert.Equal("best score 0", menu.bestScoreText.text);
            Assert.True(menu.shopNotificationIcon.gameObject.activeSelf); // shop not visited yet
            // The shine is off with no currency and must turn on once currency covers a hat.
            // Setting Saved.currency updates the top bar text at once, with no wait in between.
            Assert.False(menu.shopBtn.GetComponent<Coffee.UIExtensions.UIShiny>().play);
            Saved.currency.Value = 100;
            Assert.Equal("100", Find<GameUi>().currencyText.text);
            Assert.True(menu.shopBtn.GetComponent<Coffee.UIExtensions.UIShiny>().play); // a hat is affordable
            Assert.Contains("audio music main menu", Output);
        }

        [Fact]
        public void StartingARun_ResetsTheTableAndHandsABall()
        {
            NewGame();
            // StartRun clicks start and waits one second, so the switch to Gameplay has settled
            // before the asserts.
            StartRun();
            Assert.Equal(ScreenID.Gameplay, C.I.screenM.Current);
            Assert.False(Find<MainMenuUi>().gameObject.activeSelf);
            Assert.Equal(5, Find<CupsHolder>().ActiveCups.Count(c => !c.scored));
            Assert.NotNull(Find<BallsHolder>().ball);
            // The ball in hand is already taken off the counter, and the ball's label shows the
            // same remaining count, three.
            Assert.Equal(P.I.ball.initBallsCount - 1, G.I.balls.Value);
            Assert.Equal("3", Find<BallsHolder>().ball.countText.text);
            // The saved level is zero-based and the label shows it plus one; playrunNum counts
            // runs from one.
            Assert.Equal((0, 1, 0), (Saved.level.Value, Saved.playrunNum, G.I.Alcohol));
            Assert.Equal("level 1", Find<GameplayUi>().lvlText.text);
            Assert.True(Find<GameplayUi>().tutorial.gameObject.activeSelf);
            Assert.Equal(Bear.AiState.Idle, Find<Bear>().State);
            Assert.Contains("analytics levelStart level=0", Output);
        }

        [Fact]
        public void Throw_WeakDragKeepsTheBall_RealDragThrowsAndMisses()
        {
            NewGame();
            StartRun();
            var holder = Find<BallsHolder>();
            var first = holder.ball;
            // A ten-pixel drag is too weak to throw: after a second the same ball is still held
            // and no throw sound was logged.
            Do("press 540 300", "move 540 310", "release", "wait 1");
            Assert.Same(first, holder.ball);
            Assert.DoesNotContain("ball throw", Output);
            // A small collider placed on the held ball for half a second checks that the contact
            // does not move it, since its tween position must stay at zero.
            var stray = new GameObject("stray").AddComponent<SphereCollider>(); // touches the waiting ball
            (stray.radius, stray.transform.position) = (0.05f, first.inner.position);
            Wait(0.5f);
            Object.Destroy(stray.gameObject);
            Assert.Equal(Vector3.zero, first.tweenable.localPosition);
            // ThrowAt drags from the press point to the screen position of world x 0.12 on the
            // cups' line. The 0.5 s wait checks the state while the ball is still in the air.
            ThrowAt(0.12f, 0.5f); // between two cups, still in flight
            Assert.Contains("audio play ball throw", Output);
            Assert.True(first.thrown);
            Assert.NotSame(first, holder.ball);
            // The throw takes the next ball off the counter, three to two, and hides the tutorial.
            // The miss is only counted after the flight ends, which is checked four seconds later.
            Assert.Equal(2, G.I.balls.Value);
            Assert.False(Find<GameplayUi>().tutorial.gameObject.activeSelf);
            Assert.Equal(0, G.I.missedBallsInCurrLvl);
            Wait(4);
            Assert.Equal(1, G.I.missedBallsInCurrLvl);
            Assert.False(first.gameObject.activeSelf); // back in the pool
            Assert.DoesNotContain("cup scored", Output);
        }

        [Fact]
        public void ScoringCups_ReturnsTheBall_MakesDrunk_SoberingCupSobers()
        {
            NewGame();
            // At 25 per cup, two scores give 50, the alcohol at which the Rules tests expect the
            // second drunk setting, so the bear turns Drunk on the second score.
            P.I.alcoholPerCup = 25;
            P.I.levels[0].soberingCupSpawnChance = 0;
            P.I.soberingCupSpawnSafeBound = 4; // the fifth cup is a sobering one
            StartRun();
            // Read once before any score, because Cups skips inactive objects and would no longer
            // hold the scored, hidden cups if read again.
            var cups = Cups;
            var cam = Find<GameplayCameraController>();
            Assert.Equal(new[] { false, false, false, false, true }, cups.Select(c => c.isSobering));
            // A scored cup gives the ball back, so the counter stays at three, and the floating
            // text shows +1.
            ThrowAt(cups[0]);
            Assert.True(cups[0].scored);
            Assert.False(cups[0].gameObject.activeSelf);
            Assert.Equal(3, G.I.balls.Value);
            Assert.Equal(25, G.I.Alcohol);
            Assert.Contains("audio play cup scored", Output);
            Assert.Equal("+1", Find<GameplayUi>().screenSpaceCanvas.GetComponentInChildren<CollectFloatingText>().text.text);
            Assert.Equal(BearDrunkLevel.Sober, Find<Bear>().DrunkLevel);
            Assert.False(cam.shakeFx.IsShaking());
            ThrowAt(cups[1]);
            Assert.Equal(50, G.I.Alcohol);
            Assert.Equal(BearDrunkLevel.Drunk, Find<Bear>().DrunkLevel);
            Assert.True(cam.shakeFx.IsShaking());
            Assert.Equal(0.1f, cam.shakeFx.distance);
            // The blur builds up over time, so four seconds pass before its strength is read.
            Wait(4);
            Assert.True(cam.blurFx.tr.Strength > 0);
            // The sobering cup sets alcohol back to zero, the bear to Sober, and stops the shake.
            // The blur then fades to zero over the next wait.
            ThrowAt(cups[4]);
            Assert.Equal(0, G.I.Alcohol);
            Assert.Contains("audio play sobering cup scored", Output);
            Assert.Equal(BearDrunkLevel.Sober, Find<Bear>().DrunkLevel);
            Assert.False(cam.shakeFx.IsShaking());
            Wait(4);
            Assert.Equal(0, cam.blurFx.tr.Strength);
        }

        [Fact]
        public void ClearingALevel_SpawnsNewCupsOnTheNextLevel()
        {
            NewGame();
            StartRun();
            // The array is read once, so all five cups of level 0 are thrown at in x order even as
            // each one is hidden.
            foreach (var cup in Cups)
                ThrowAt(cup);
            // Clearing all five moves the saved level to 1 and spawns five new cups. Three balls
            // remain because every score gave its ball back.
            Assert.Equal(1, Saved.level.Value);
            Assert.Equal("level 2", Find<GameplayUi>().lvlText.text);
            Assert.Equal(5, Find<CupsHolder>().ActiveCups.Count(c => !c.scored));
            Assert.True(Find<GameplayUi>().bestScoreIcon.gameObject.activeSelf);
            Assert.Equal(3, G.I.balls.Value);
            Assert.Contains("analytics levelComplete level=0", Output);
            Assert.Contains("analytics levelStart level=1", Output);
        }

        [Fact]
        public void Bear_CoversCups_ABallFreesAPaw_ThenUncovers()
        {
            NewGame();
            // l is the same object P.I keeps, so the change to the first-paw chance further down
            // applies during the run. Chances of 1 make both paws cover after the first score,
            // with patrolling off and uncovering certain.
            var l = P.I.levels[0];
            (l.bearCoverCupWithFirstPawChance, l.bearPawPatrolChance, l.bearCoverCupWithSecondPawChance, l.bearUncoverCupChance) = (1, 0, 1, 1);
            P.I.ball.bounceInRandomDirForce = 0; // no bounce off the paw towards the cup: the stand-in has no collision response
            StartRun();
            var (bear, cups) = (Find<Bear>(), Cups);
            ThrowAt(cups[0]);
            // The left paw covers cups[1] and the right paw covers cups[2], and each paw must sit
            // within 0.01 of its target.
            Assert.Same(cups[1], bear.pawL.mainTarget.cup);
            Assert.Same(cups[2], bear.pawR.mainTarget.cup);
            Assert.All(new[] { bear.pawL, bear.pawR }, p => Assert.True(Vector3.Distance(p.transform.position, p.mainTarget.transform.position) < .01f));
            ThrowAt(cups[1]); // the paw takes the ball
            // The ball on the left paw's cup does not score and frees that paw, while the right
            // paw keeps covering.
            Assert.False(cups[1].scored);
            Assert.False(bear.pawL.HasSomeTarget);
            Assert.True(bear.pawR.CoveringSomeCup);
            // With first-paw covering off, the freed paw does not cover again. Scoring cups 3 and
            // 4 lets the right paw uncover, and with three of five cups scored, two stay active.
            l.bearCoverCupWithFirstPawChance = 0;
            ThrowAt(cups[3]);
            ThrowAt(cups[4]);
            Assert.False(bear.pawR.HasSomeTarget);
            Assert.Equal(2, Find<CupsHolder>().ActiveCups.Count);
        }

        [Fact]
        public void Bear_TauntsWhenTheLastBallComesAfterAMiss()
        {
            NewGame();
            StartRun();
            var bear = Find<Bear>();
            // The first throw gets five seconds to land as a miss and leaves the bear Idle. The
            // second is checked half a second into its flight.
            ThrowAt(0.12f, 5);
            Assert.Equal(Bear.AiState.Idle, bear.State);
            ThrowAt(0.12f, 0.5f);
            Assert.Equal(Bear.AiState.Taunt, bear.State);
            Assert.Contains("audio play bear angry", Output);
            // The taunt ends by itself, and the bear is Idle again within two seconds.
            Wait(2);
            Assert.Equal(Bear.AiState.Idle, bear.State);
        }

        [Fact]
        public void Bear_StandsAtTheTableSide_TwoHitsMakeItAttack()
        {
            NewGame();
            // The table-side walk is allowed every level, yet clearing level 0 leaves the bear
            // Idle; only clearing level 1 starts it.
            P.I.bear.gotoTableSideEveryXLevels = 1;
            StartRun();
            var bear = Find<Bear>();
            foreach (var cup in Cups)
                ThrowAt(cup);
            Assert.Equal(Bear.AiState.Idle, bear.State); // never after level 0
            foreach (var cup in Cups)
                ThrowAt(cup);
            Assert.Equal(Bear.AiState.StandOnTableSide, bear.State);
            // Two seconds let the walk finish. The side is then set, the field of view has widened
            // to about 80 from the 60 the Rules tests expect, and the arm colliders are on.
            Wait(2);
            Assert.NotEqual(TableSide.None, bear.TableSide);
            Assert.Equal(80, Camera.main.fieldOfView, 1);
            Assert.True(bear.armColliders.All(c => c.gameObject.activeSelf));
            // Aimed at the bear's x with a long wait, the first hit is counted once without
            // changing state. The second hit turns the bear to Attack, which logs the game as
            // lost.
            ThrowAt(bear.animator.transform.position.x, 5); // the ball falls off the bear
            Assert.Equal(1, bear.hitByBallCounter);
            Assert.Equal(Bear.AiState.StandOnTableSide, bear.State);
            ThrowAt(bear.animator.transform.position.x);
            Assert.Equal(Bear.AiState.Attack, bear.State);
            Assert.Contains("[Gameplay] LooseGame", Output);
        }

        [Fact]
        public void Losing_LastBallWaitedFor_BearAttacks_RunEndsOnTheMainMenu()
        {
            NewGame();
            (P.I.ball.initBallsCount, P.I.secondChanceShowTimes, P.I.playrunsPerIntersitialAd) = (1, 0, 2);
            // With one ball, no second-chance offers and an interstitial every second run, losing
            // that single ball ends the run.
            StartRun();
            var bear = Find<Bear>();
            foreach (var cup in Cups)
                ThrowAt(cup); // each scored cup gives the one ball back
            // Output is cleared so the checks below only see the losing throw and what follows it.
            Clear();
            // At 2.5 s the missed ball is still being waited for, so the bear stays Idle. A second
            // later it attacks and the settings button is locked.
            ThrowAt(0.12f, 2.5f);
            Assert.Equal(Bear.AiState.Idle, bear.State); // the last ball may still score
            Wait(1);
            Assert.Equal(Bear.AiState.Attack, bear.State);
            Assert.False(Find<GameUi>().settingsBtn.interactable);
            // After the attack the game returns to the main menu. The best level becomes the level
            // reached, 1, and that score is reported.
            Wait(5);
            Assert.Equal(ScreenID.MainMenu, C.I.screenM.Current);
            Assert.Equal(Bear.AiState.MainMenu, bear.State);
            Assert.Equal(1, Saved.bestLevel.Value);
            Assert.Equal("best score 1", Find<MainMenuUi>().bestScoreText.text);
            Assert.Contains("analytics levelFailed level=1", Output);
            Assert.Contains("game services score 1 reported", Output);
            Assert.DoesNotContain("interstitial", Output); // run 1, one in every 2 runs
            Clear();
            // The second run loses on level 0, below the best of 1, so no score is reported and
            // the best stays 1. Being run 2, it gets the interstitial.
            StartRun();
            ThrowAt(0.12f, 10);
            Assert.Equal(ScreenID.MainMenu, C.I.screenM.Current);
            Assert.Equal(1, Saved.bestLevel.Value);
            Assert.DoesNotContain("game services score", Output);
            Assert.Contains("ads interstitial shown", Output);
        }

        [Fact]
        public void SecondChance_SlowsTime_VideoRestartsTheLevel_OfferedAtMostNTimes()
        {
            NewGame();
            (P.I.ball.initBallsCount, P.I.secondChanceShowTimes) = (1, 1);
            StartRun();
            var popup = Find<SecondChancePopup>();
            // A 4.5 s wait lets the only ball miss and the popup open, with time slowed to the
            // configured scale.
            ThrowAt(0.12f, 4.5f);
            Assert.True(popup.IsShown);
            Assert.Equal(P.I.secondChanceTimeScale, Time.timeScale);
            // Accepting plays the rewarded video and restarts the level within the same run: five
            // cups, a ball in hand, normal time, and playrunNum still 1.
            Do("click yesBtn", "wait 1");
            Assert.Contains("ads rewarded video secondChance shown", Output);
            Assert.False(popup.IsShown);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(ScreenID.Gameplay, C.I.screenM.Current);
            Assert.Equal(Bear.AiState.Idle, Find<Bear>().State);
            Assert.Equal(5, Find<CupsHolder>().ActiveCups.Count(c => !c.scored));
            Assert.NotNull(Find<BallsHolder>().ball);
            Assert.Equal(1, Saved.playrunNum); // the same run goes on
            // The single offer is used up, so the next miss opens no popup and the run ends on the
            // main menu.
            ThrowAt(0.12f, 4.5f);
            Assert.False(popup.IsShown);
            Assert.Equal(1, Time.timeScale);
            Wait(5);
            Assert.Equal(ScreenID.MainMenu, C.I.screenM.Current);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void Collectables_ABallOrDiamondsBesideACup_TakenByAThrow(bool ball)
        {
            NewGame();
            // NewGame zeroes every spawn chance, so this case picks the kind. Ball chance 1 or 0
            // decides, and currency chance 1 makes sure some collectable spawns either way.
            P.I.levels[0].ballSpawnChancesPerLvl[0] = ball ? 1 : 0;
            P.I.currencySpawnChance = 1;
            StartRun();
            var item = Find<Collectable>();
            Assert.Equal(ball, item.isBall);
            // Throwing at the item's x takes it. A ball adds one to the counter, leaving 3 instead
            // of 2 after the throw, while diamonds add 10 currency.
            ThrowAt(item.transform.position.x);
            Assert.True(item.collected);
            Assert.Equal(ball ? 3 : 2, G.I.balls.Value);
            Assert.Equal(ball ? 0 : 10, Saved.currency.Value);
            Assert.Contains(ball ? "audio play collect ball" : "audio play collect currency", Output);
            if (!ball)
                Assert.Equal("+10", Find<GameplayUi>().screenSpaceCanvas.GetComponentsInChildren<CollectFloatingText>().Last().text.text);
            Wait(3);
            // After three seconds the item is destroyed, which Unity's bool conversion reports as
            // false.
            Assert.False(item);
        }

        [Fact]
        public void Shop_Buys_RefusesWithoutDiamonds_UnlocksByVideo_EquipsAndUnequips_SellsVip()
        {
            NewGame();
            Do("click shopBtn");
            var shop = Find<ShopPopup>();
            var cowboy = shop.GetComponentsInChildren<ShopItemIcon>().First(i => i.name == "hat cowboy");
            var hat = Find<Bear>().hats.First(h => h.name == "hat cowboy").gameObject;
            // Opening the shop marks the shop tutorial as done.
            Assert.True(shop.IsShown && Saved.shopTutorComplete);
            // With zero currency the cowboy hat is refused with a dialog naming the 50 missing. Ok
            // closes it, and nothing is owned.
            Do("click hat cowboy", "click Ok");
            Assert.Contains("dialog Not enought diamonds: Collect 50 more diamonds [Ok]", Output);
            Assert.Contains("analytics errorShown", Output);
            Assert.Empty(Saved.ownedShopItemIds);
            Saved.currency.Value = 60;
            // At 60 the purchase costs 50, leaving 10. It equips the hat at once and shows it on
            // the bear.
            Do("click hat cowboy");
            Assert.Equal(10, Saved.currency.Value);
            Assert.Equal("hat cowboy", Saved.equippedShopItemId.Value);
            Assert.Equal("equipped", cowboy.stateText.text);
            Assert.True(hat.activeSelf);
            Assert.Contains("analytics updatePlayerData reason=buy hat location=ShopPopup itemName=hat cowboy", Output);
            // Clicking the equipped hat unequips it, leaving an empty id. Clicking again re-equips
            // it at no charge, so currency stays 10.
            Do("click hat cowboy");
            Assert.Equal("", Saved.equippedShopItemId.Value);
            Assert.Equal("owned", cowboy.stateText.text);
            Assert.False(hat.activeSelf);
            Do("click hat cowboy");
            Assert.Equal("hat cowboy", Saved.equippedShopItemId.Value);
            Assert.Equal(10, Saved.currency.Value);
            // The party hat unlocks through a completed rewarded video instead of currency and
            // becomes owned and equipped.
            Do("click hat party");
            Assert.Contains("ads rewarded video unlockShopItem shown, completed", Output);
            Assert.Equal("hat party", Saved.equippedShopItemId.Value);
            Assert.Contains("hat party", Saved.ownedShopItemIds);
            // NewGame marks every product unpaid, so the bundle purchase fails until MarkPaid.
            // Once paid, it sets both VIP and no-ads, disables the button and hides the banner.
            Do("click buyBundleBtn");
            Assert.Contains("failed, not paid", Output);
            Assert.False(Saved.vip.Value);
            MarkPaid("vip");
            Do("click buyBundleBtn");
            Assert.True(Saved.vip.Value && Saved.noads.Value);
            Assert.False(shop.buyBundleBtn.interactable);
            Assert.Contains("ads banner hidden", Output);
            Do("click ShopPopup/closeBtn");
            Assert.False(shop.IsShown);
            Assert.Equal("4/4", Find<MainMenuUi>().itemsCountText.text);
            // With no folder given, NewGame makes a new temp folder, so the save is empty and the
            // paid mark is reset. Marking it paid again lets restore find the VIP, and the count
            // reads 4/4 again.
            NewGame(); // another phone: restoring finds the paid VIP
            MarkPaid("vip");
            Do("click GameUi/settingsBtn", "click restorePurchasesBtn");
            Assert.True(Saved.vip.Value);
            Assert.Equal("4/4", Find<MainMenuUi>().itemsCountText.text);
        }

        [Fact]
        public void Settings_Restore_PolicyAndLinks_MusicToggle()
        {
            NewGame();
            Do("click GameUi/settingsBtn");
            var settings = Find<SettingsPopup>();
            Assert.True(settings.IsShown);
            Do("click restorePurchasesBtn");
            // With nothing paid, restore reports nothing to restore and plays the error sound.
            Assert.Contains("billing restore: nothing to restore", Output);
            Assert.Contains("audio play app error", Output);
            Do("click SettingsPopup/privacyPolicyBtn", "click termsConditionsBtn");
            Assert.Contains("open url " + GameStatic.privacyPolicyUrl, Output);
            Assert.Contains("open url " + GameStatic.termsOfUseUrl, Output);
            // Opened from settings, the GDPR popup shows its settings page, and saving closes it.
            Do("click policySettingsBtn");
            var gdpr = Find<GDPRPopup>();
            Assert.True(gdpr.IsShown && gdpr.settings.gameObject.activeSelf);
            Do("click saveSettingsBtn");
            Assert.False(gdpr.IsShown);
            Do("click musicToggle");
            Assert.False(Saved.musicOn.Value);
            Assert.Equal("music off", settings.musicStateText.text);
            // Output is cleared after music is turned off, so the closing click is the only thing
            // that could log a sound, and none appears.
            Clear();
            Do("click SettingsPopup/closeBtn");
            Assert.False(settings.IsShown);
            Assert.DoesNotContain("audio play", Output); // muted
        }

        [Fact]
        public void BackKey_ClosesPopups_TogglesSettingsInPlay_QuitsFromTheMenu()
        {
            NewGame();
            // Escape closes the shop without opening settings or requesting quit.
            Do("click shopBtn", "key Escape");
            Assert.False(Find<ShopPopup>().IsShown);
            Assert.False(Find<SettingsPopup>().IsShown);
            Assert.False(Engine.QuitRequested);
            StartRun();
            // In gameplay, Escape opens settings and a second Escape closes them, staying on
            // Gameplay.
            Do("key Escape");
            Assert.True(Find<SettingsPopup>().IsShown);
            Do("key Escape");
            Assert.False(Find<SettingsPopup>().IsShown);
            Assert.Equal(ScreenID.Gameplay, C.I.screenM.Current);
            NewGame();
            // On the main menu with nothing open, Escape requests quit and its line reports
            // failure. Do needs every line to succeed, so it returns false.
            Assert.False(Do("key Escape"));
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void AchievementsLeaderboardAndRateDialog()
        {
            NewGame();
            Do("click achBtn", "click leaderboardBtn");
            Assert.Contains("game services achievements shown", Output);
            Assert.Contains("game services leaderboard shown", Output);
            // Each answer of the rate dialog must send its own analytics event. Output is cleared
            // each pass, so the dialog line found is the one just shown.
            foreach (var (answer, analytics) in new[] { ("Rate", "rateAgree"), ("Later", "ratePostpone"), ("No", "rateRefuse"), ("Feedback", "rateEmailFeedback") })
            {
                Clear();
                Do("click rateBtn");
                Assert.Contains("[Rate] [Later] [No] [Feedback]", Output);
                Do("click " + answer);
                Assert.Contains("analytics " + analytics, Output);
            }
        }

        [Fact]
        public void Saving_KeepsProgressAcrossARestart_WrittenOnQuit()
        {
            NewGame();
            Saved.currency.Value = 60;
            // Buying the cowboy hat leaves 10 of 60, and music is turned off, so both are part of
            // the state to be saved; level 0 is then cleared.
            Do("click shopBtn", "click hat cowboy", "click ShopPopup/closeBtn", "click GameUi/settingsBtn", "click musicToggle", "click SettingsPopup/closeBtn");
            StartRun();
            foreach (var cup in Cups)
                ThrowAt(cup);
            // Restart quits to write the save and reloads it: level 1, run 1, the hat still
            // equipped and shown, music off, and volume 0 applied on load.
            Restart();
            Assert.Equal((10, 1, 1), (Saved.currency.Value, Saved.level.Value, Saved.playrunNum));
            Assert.Equal("10", Find<GameUi>().currencyText.text);
            Assert.Equal("hat cowboy", Saved.equippedShopItemId.Value);
            Assert.True(Find<Bear>().hats.First(h => h.name == "hat cowboy").gameObject.activeSelf);
            Assert.True(Saved.shopTutorComplete);
            Assert.False(Saved.musicOn.Value);
            Assert.False(Find<SettingsPopup>().musicToggle.isOn);
            Assert.Contains("audio volume 0", Output);
            Assert.Contains("analytics updatePlayerData reason=toggle music location=SettingsPopup value=0", Output);
            // The level5 achievement keeps its progress of 0.2 across the restart.
            Assert.Equal(0.2f, Saved.GetAchById("level5").Progress01, 3);
            // Currency changed without quitting is not written, so reloading the same folder still
            // reads 10.
            Saved.currency.Value = 500;
            NewGame(false, Dir); // no quit: nothing written
            Assert.Equal(10, Saved.currency.Value);
        }

        [Fact]
        public void Analytics_ScreensLevelsTutorialAndSettingsAreSent()
        {
            NewGame();
            // The music setting is sent at start with value 1, since music is on in a new save.
            Assert.Contains("analytics updatePlayerData reason=toggle music location=SettingsPopup value=1", Output);
            Assert.Contains("analytics screen MainMenu", Output);
            // A tutorial limit of 0 means the first run is already past it, so the tutorial is
            // sent as complete and stays hidden.
            P.I.showTutorialUntilPlayrunNum = 0;
            StartRun();
            Assert.Contains("analytics screen Gameplay", Output);
            Assert.Contains("analytics levelStart level=0", Output);
            Assert.Contains("analytics tutorialComplete", Output);
            Assert.False(Find<GameplayUi>().tutorial.gameObject.activeSelf);
        }

        [Fact]
        public void NoAds_HidesTheBannerAndSkipsInterstitials()
        {
            NewGame();
            Assert.Contains("ads banner shown", Output);
            // Restoring a paid no-ads product sets the flag and hides the banner.
            MarkPaid("noads");
            Do("click GameUi/settingsBtn", "click restorePurchasesBtn", "click SettingsPopup/closeBtn");
            Assert.True(Saved.noads.Value);
            Assert.Contains("ads banner hidden", Output);
            (P.I.ball.initBallsCount, P.I.secondChanceShowTimes, P.I.playrunsPerIntersitialAd) = (1, 0, 1);
            Clear();
            // Even with an interstitial due every run, the lost run shows none. After Restart,
            // neither a banner nor an interstitial is logged.
            StartRun();
            ThrowAt(0.12f, 10);
            Assert.Equal(ScreenID.MainMenu, C.I.screenM.Current);
            Assert.DoesNotContain("interstitial", Output);
            Restart();
            Assert.DoesNotContain("ads banner shown", Output);
            Assert.DoesNotContain("interstitial", Output);
        }

        [Fact]
        public void Debug_PauseKeyStopsAndResumesTime_AddCurrencyButtonGives50()
        {
            NewGame();
            // The debug call adds 50 currency to an empty save.
            Do("call DebugManager AddCurrency");
            Assert.Equal(50, Saved.currency.Value);
            StartRun();
            // P pauses with timeScale 0, so Time.time stands still through a one-second wait; a
            // second P restores 1.
            Do("key P");
            Assert.Equal(0, Time.timeScale);
            var t = Time.time;
            Wait(1);
            Assert.Equal(t, Time.time);
            Do("key P");
            Assert.Equal(1, Time.timeScale);
        }
    }
}
