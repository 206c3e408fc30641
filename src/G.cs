/*
 * Holds one run's mutable state: balls and alcohol as reactive properties that other code can
 * observe, plus counters and flags. The level setting is chosen from P.I.levels by the saved
 * level, and the drunk setting from P.I.drunks by Alcohol. Both stay stale until
 * UpdateLevelSettings or UpdateDrunkSettings runs again. ShouldSpawnSoberingCup reads
 * currLevelSetting, so the level setting must be chosen before it is called.
 */
using System.Linq;
using Lanvinor;
using UniRx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// State of the current run: balls, alcohol, level and drunk settings, second chance, sobering cups.
    /// </summary>
    [DisallowMultipleComponent]
    public class G : LanvinorSingletonAutoInstansiatableMonoBehavior<G>
    {
        public ReactiveProperty<int> balls = new ReactiveProperty<int>();
        public ReactiveProperty<int> alcohol = new ReactiveProperty<int>();
        public P.LevelSetting currLevelSetting;
        public P.PlayerDrunkSetting currPlayerDrunkSetting;
        public bool isShowingLooseGame;
        public bool lashChanceCollectableBallSpawned;
        public int missedBallsInCurrLvl;
        public int secondChanceShownTimesCounter;
        public int soberingCupSpawnSafeBoundCounter;

        private Save save => C.I.saveM.save;

        public int Alcohol
        {
            get => alcohol.Value;
            // Negative values clamp to 0, so taking 3 from 2 stores 0.
            set => alcohol.Value = Mathf.Max(0, value);
        }

        /// <summary>
        /// A tie counts: a level equal to the best level reports a new best.
        /// </summary>
        public bool NewBestScore => save.level.Value >= save.bestLevel.Value;
        public bool CanShowSecondChance => secondChanceShownTimesCounter < P.I.secondChanceShowTimes;
        public bool CanBuySomeShopItem => P.I.shopItems.Any(i => i.CanBuy);

        public void UpdateLevelSettings()
        {
            var lvl = save.level.Value;
            // Ranges are half-open. With ranges (0,5) and (5,10), level 5 takes the second, and a
            // level matching none falls back to the last entry.
            currLevelSetting = P.I.levels.FirstOrDefault(l => lvl >= l.range.x && lvl < l.range.y) ?? P.I.levels.Last();
        }

        public void UpdateDrunkSettings()
        {
            var a = Alcohol;
            // Here both ends are inclusive, so a boundary value takes the first range containing
            // it; no match falls back to the last entry.
            currPlayerDrunkSetting = P.I.drunks.FirstOrDefault(d => a >= d.alcoholRange.x && a <= d.alcoholRange.y) ?? P.I.drunks.Last();
        }

        public bool ShouldSpawnSoberingCup()
        {
            // A random roll below the level's chance, or the counter reaching the safe bound,
            // spawns a cup and resets the counter. With a bound of 3, three misses raise the
            // counter to 3, and the fourth call returns true whatever the roll.
            if (Random.value < currLevelSetting.soberingCupSpawnChance || soberingCupSpawnSafeBoundCounter >= P.I.soberingCupSpawnSafeBound)
            {
                soberingCupSpawnSafeBoundCounter = 0;
                return true;
            }

            soberingCupSpawnSafeBoundCounter++;
            return false;
        }
    }
}
