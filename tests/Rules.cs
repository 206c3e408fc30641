/*
 * Checks single rules of the game's settings, state and components directly, by setting fields or
 * calling methods and reading the result instead of playing whole jobs. Most tests still begin
 * with NewGame because the rules read the live save, the P.I settings or scene objects. The first
 * theory works on a bare LevelSetting and needs no scene.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    // The rules with real branches that the jobs rest on.
    public class Rules
    {
        /// <summary>
        /// Each case gives the range and how many of the expected entries remain. (0,3) keeps the
        /// first three, (0,7) adds two 0.01 entries after the five, (0,12) keeps the five
        /// unchanged, and the empty range (5,5) empties the list.
        /// </summary>
        [Theory, InlineData(0, 3, 3), InlineData(0, 7, 7), InlineData(0, 12, 5), InlineData(5, 5, 0)]
        public void LevelSetting_FillBallSpawnChancesList_CutsToTheRangeOrPads(int x, int y, int count)
        {
            var l = new P.LevelSetting { range = new Vector2Int(x, y), ballSpawnChancesPerLvl = new List<float> { .5f, .4f, .3f, .2f, .1f } };
            l.FillBallSpawnChancesList();
            Assert.Equal(new[] { .5f, .4f, .3f, .2f, .1f, .01f, .01f }.Take(count), l.ballSpawnChancesPerLvl);
        }

        [Fact]
        public void LevelSetting_BallSpawnChance_ByLevelInTheRange_ElseLast_EmptyDefault()
        {
            NewGame();
            // Within the range 10 to 15 the chance follows level minus 10, so 10 gives 0.5 and 11
            // gives 0.4. Level 14 is past the list's end and 9 is below the range, and both fall
            // back to the last entry, 0.3. An empty list gives 0.01.
            var l = new P.LevelSetting { range = new Vector2Int(10, 15), ballSpawnChancesPerLvl = new List<float> { .5f, .4f, .3f } };
            foreach (var (level, chance) in new[] { (10, .5f), (11, .4f), (14, .3f), (9, .3f) })
            {
                Saved.level.Value = level;
                Assert.Equal(chance, l.ballSpawnChance);
            }
            l.ballSpawnChancesPerLvl.Clear();
            Assert.Equal(.01f, l.ballSpawnChance);
        }

        [Fact]
        public void Achievement_Progress01_OnlyRises_ClampsAndUnlocksOnce()
        {
            NewGame();
            var ach = Saved.GetAchById("level5");
            // Raising progress logs the percentage, while a lower value is ignored and logs
            // nothing.
            ach.Progress01 = .5f;
            Assert.Contains("game services achievement level5 50%", Output);
            Clear();
            ach.Progress01 = .3f;
            Assert.Equal(.5f, ach.Progress01);
            Assert.Equal("", Output);
            // A value above 1 is clamped to 1 and unlocks the achievement. The 100% line is
            // expected exactly twice, alongside the achievement analytics event.
            ach.Progress01 = 1.5f;
            Assert.Equal(1, ach.Progress01);
            Assert.True(ach.Unlocked);
            Assert.Equal(2, Output.Split('\n').Count(s => s.StartsWith("game services achievement level5 100%")));
            Assert.Contains("analytics achievement name=level5", Output);
            Clear();
            // Once unlocked, more progress and setting Unlocked to false change nothing and log
            // nothing.
            ach.Progress01 = 2;
            ach.Unlocked = false;
            Assert.True(ach.Unlocked);
            Assert.Equal("", Output);
        }

        [Fact]
        public void G_LevelRangeExcludesItsEnd_DrunkRangeIncludesBoth_ElseTheLast()
        {
            NewGame();
            // Level 4 maps to levels[0] and level 5 to levels[1], so a range's end is excluded.
            // levels[2] is set to 10..20, and level 25, outside every range, falls to the last
            // setting.
            P.I.levels[2].range = new Vector2Int(10, 20);
            foreach (var (level, i) in new[] { (4, 0), (5, 1), (25, 2) })
            {
                Saved.level.Value = level;
                Assert.Same(P.I.levels[i], G.I.currLevelSetting);
            }
            // Alcohol 49 picks drunks[0] and 50 picks drunks[1], while 1001 picks the last. The
            // bear's drunk level follows the index. Alcohol has no upper cap, but -5 is raised to
            // 0.
            foreach (var (alcohol, i) in new[] { (49, 0), (50, 1), (1001, 2) })
            {
                G.I.Alcohol = alcohol;
                Assert.Same(P.I.drunks[i], G.I.currPlayerDrunkSetting);
                Assert.Equal((BearDrunkLevel)i, Find<Bear>().DrunkLevel);
            }
            Assert.Equal(1001, G.I.Alcohol);
            G.I.Alcohol = -5;
            Assert.Equal(0, G.I.Alcohol);
        }

        [Fact]
        public void G_SoberingCup_ByChance_OrOnceTheSafeBoundIsReached()
        {
            NewGame();
            // With chance 0, only the safe-bound counter decides: soberingCupSpawnSafeBound false
            // rolls, then one true that resets the counter, then false again. With chance 1 the
            // roll is true and the counter ends at 0.
            G.I.currLevelSetting.soberingCupSpawnChance = 0;
            var rolls = Enumerable.Range(0, P.I.soberingCupSpawnSafeBound + 2).Select(_ => G.I.ShouldSpawnSoberingCup()).ToList();
            Assert.Equal(Enumerable.Repeat(false, P.I.soberingCupSpawnSafeBound).Append(true).Append(false), rolls);
            G.I.currLevelSetting.soberingCupSpawnChance = 1;
            Assert.True(G.I.ShouldSpawnSoberingCup());
            Assert.Equal(0, G.I.soberingCupSpawnSafeBoundCounter);
        }

        /// <summary>
        /// The press is at (540,300) and the drag is offset by dx, dy. Unclipped, power is capped
        /// at 1, and a downward drag gives 0 on y. With clipping, the expected values are the
        /// unclipped ones moved 0.3 further from zero and capped at 0.9: 0.093 becomes 0.393, 0
        /// becomes 0.3, and -0.333 becomes -0.633. Only the small unclipped drag is too weak to
        /// throw.
        /// </summary>
        [Theory]
        [InlineData(0, 192, false, 0, .333f, true)]
        [InlineData(540, 1000, false, 1, 1, true)]
        [InlineData(-108, -200, false, -.333f, 0, true)] // pulling back gives no power
        [InlineData(30, 0, false, .093f, 0, false)]
        [InlineData(30, 0, true, .393f, .3f, true)]
        [InlineData(540, 1000, true, .9f, .9f, true)]
        [InlineData(-108, 0, true, -.633f, .3f, true)]
        public void InputHandler_PowerFromTheDrag_ClippedWhenAsked_ReleasedByItself(int dx, int dy, bool clipping, float x, float y, bool thrown)
        {
            NewGame();
            StartRun();
            var input = Find<InputHandler>();
            input.usePowerClipping = clipping;
            Do("press 540 300", $"move {540 + dx} {300 + dy}");
            Assert.Equal(x, input.currPower.x, 2);
            Assert.Equal(y, input.currPower.y, 2);
            Wait(1); // held: it lets go by itself
            Assert.False(input.isPressed);
            Assert.Equal(thrown, Output.Contains("audio play ball throw"));
        }

        [Fact]
        public void Bear_DrunkLevelClamped_TauntAndDisapproveRefusedAtTheTableSideOrInCooldown()
        {
            NewGame();
            StartRun();
            var bear = Find<Bear>();
            // Out-of-range values are clamped to VeryDrunk and Sober.
            bear.DrunkLevel = (BearDrunkLevel)7;
            Assert.Equal(BearDrunkLevel.VeryDrunk, bear.DrunkLevel);
            bear.DrunkLevel = (BearDrunkLevel)(-2);
            Assert.Equal(BearDrunkLevel.Sober, bear.DrunkLevel);
            // At the table side, requests for Taunt and Disapprove are refused.
            bear.State = Bear.AiState.StandOnTableSide;
            bear.State = Bear.AiState.Taunt;
            bear.State = Bear.AiState.Disapprove;
            Assert.Equal(Bear.AiState.StandOnTableSide, bear.State);
            // After a second of Idle, a taunt is accepted and ends by itself within 2.5 s. A taunt
            // right after is refused while Disapprove is accepted, and 2.5 s later a new
            // Disapprove is refused too.
            bear.State = Bear.AiState.Idle;
            Wait(1);
            bear.State = Bear.AiState.Taunt;
            Assert.Equal(Bear.AiState.Taunt, bear.State);
            Wait(2.5f);
            Assert.Equal(Bear.AiState.Idle, bear.State);
            Assert.Equal(60, Camera.main.fieldOfView, 1); // left the table side before the camera widened
            bear.State = Bear.AiState.Taunt;
            Assert.Equal(Bear.AiState.Idle, bear.State);
            bear.State = Bear.AiState.Disapprove;
            Assert.Equal(Bear.AiState.Disapprove, bear.State);
            Wait(2.5f);
            bear.State = Bear.AiState.Disapprove;
            Assert.Equal(Bear.AiState.Idle, bear.State);
        }

        [Fact]
        public void Bear_ResetDuringTheTableSideMove_StaysIdleWithItsPawsAsTargets()
        {
            NewGame();
            StartRun();
            var bear = Find<Bear>();
            // A reset 0.2 s into the walk to the table side must leave the bear Idle, on no side,
            // with the IK hand targets back on its paws.
            bear.State = Bear.AiState.StandOnTableSide;
            Wait(0.2f);
            bear._Reset();
            Wait(1);
            Assert.Equal(Bear.AiState.Idle, bear.State);
            Assert.Equal(TableSide.None, bear.TableSide);
            Assert.Same(bear.pawR.transform, bear.ik.solver.rightHandEffector.target);
            Assert.Same(bear.pawL.transform, bear.ik.solver.leftHandEffector.target);
        }

        [Fact]
        public void BearPaw_AfterAPatrol_ReachesAStaticTargetInItsShowHideTime()
        {
            NewGame();
            StartRun();
            var paw = Find<Bear>().pawL;
            // A patrol first creates patrolTween. After release, a static target must be reached
            // within showHideTime plus 0.05 s, to four decimals.
            paw.FindAndSetPatrolTargets();
            paw.ReachTargets();
            Wait(1);
            Assert.NotNull(paw.patrolTween);
            paw.ReleaseTargets();
            Wait(1);
            paw.FindAndSetStaticTarget();
            paw.ReachTargets();
            Wait(paw.showHideTime + 0.05f);
            Assert.Equal(0, Vector3.Distance(paw.mainTarget.transform.position, paw.transform.position), 4);
        }

        [Fact]
        public void CupsHolder_ARackWithNoCups_StartsARunWithNone()
        {
            NewGame();
            // With no spawn positions, the run starts with no cups and still logs the level start.
            Find<CupsHolder>().spawnPositions.Clear(); // as a rack with no child cups
            StartRun();
            Assert.Equal(ScreenID.Gameplay, C.I.screenM.Current);
            Assert.Empty(Find<CupsHolder>().ActiveCups);
            Assert.Contains("analytics levelStart level=0", Output);
        }

        [Fact]
        public void Pool_ReusesSleepingItemsOnce_MakesNewOnesOtherwise()
        {
            NewGame();
            var pool = Find<BallsHolder>().pool;
            // Two Gets return two distinct active items parented to the holder.
            var (a, b) = (pool.Get(), pool.Get());
            Assert.NotSame(a, b);
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
            Assert.Same(Find<BallsHolder>().transform, a.transform.parent);
            // Sleeping the same item twice still lets Get hand it back only once, and the next Get
            // makes a new one.
            pool.SetToSleep(a);
            pool.SetToSleep(a);
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(a, pool.Get());
            var c = pool.Get();
            Assert.NotSame(a, c);
            Assert.NotSame(b, c);
            pool.SetToSleep(c);
            // A sleeping item and an awake one are destroyed. Wait(0) lets Unity carry out the
            // deferred destruction before the pool is asked again.
            Object.Destroy(c.gameObject);
            Object.Destroy(b.gameObject);
            Wait(0);
            Assert.NotSame(c, pool.Get()); // destroyed ones are dropped
            Assert.DoesNotContain(b, pool.awakeList);
        }

        [Fact]
        public void ScreenManager_PopupsStackOverTheScreen_ClosingReturnsToTheOneBelow()
        {
            NewGame();
            var sm = C.I.screenM;
            // Popups stack, with the shop over the menu and settings over the shop, and the
            // current screen is the top one.
            Do("click shopBtn", "click GameUi/settingsBtn");
            Assert.Equal(ScreenID.SettingsPopup, sm.Current);
            Assert.True(sm.IsShown(ScreenID.MainMenu) && sm.IsShown(ScreenID.ShopPopup) && sm.IsShown(ScreenID.SettingsPopup));
            // Closing the lower shop popup leaves settings current.
            Do("click ShopPopup/closeBtn");
            Assert.Equal(ScreenID.SettingsPopup, sm.Current);
            Assert.False(sm.IsShown(ScreenID.ShopPopup));
            Do("click SettingsPopup/closeBtn");
            Assert.Equal(ScreenID.MainMenu, sm.Current);
            // Starting from under the shop reports the move from MainMenu. The menu stays shown
            // until the fade ends, within half a second, and the shop closes with it.
            Do("click shopBtn", "click startBtn");
            Assert.Equal(ScreenID.Gameplay, sm.Current);
            Assert.Contains("GoTo Gameplay from MainMenu", Output); // the full screen left, not the shop over it
            Assert.True(sm.IsShown(ScreenID.MainMenu)); // until the fade hides it
            Wait(.5f);
            Assert.True(sm.IsShown(ScreenID.Gameplay));
            Assert.False(sm.IsShown(ScreenID.MainMenu) || sm.IsShown(ScreenID.ShopPopup));
        }
    }
}
