/*
 * Holds the game's tunable presets as a ScriptableObject asset that can be created from the
 * editor's Create menu, extending GamePresets<P>. Most fields are plain values or nested setting
 * objects for the second chance, cups and alcohol, spawn chances, the ball, the bear, drunk stages
 * and ads. LevelSetting holds the only logic. It keeps one ball spawn chance per level of its
 * range and picks one by reading the current saved level through C.I.saveM. An inspector button
 * keeps each level's list sized to its range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvinor;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UniRx;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu]
    public class P : GamePresets<P>
    {
        [Range(0.01f, 1f)] public float secondChanceTimeScale = 0.02f;
        public float secondChanceTime = 5f;
        
        [Range(1, 100)] public int achoholReductionPerSoberingCup = 100;
        [Range(1, 50)] public int alcoholPerCup = 5;
        [Tooltip("типа если дико невезет и чашка с водой все никак не спаунится, то она 100% заспаунится, после Х обычных чашек")]
        [Range(5, 50)] public int soberingCupSpawnSafeBound = 10;
        [Tooltip("сколько раз можно заюзать секод ченс")]
        public int secondChanceShowTimes = 2;

        [Tooltip("шанс спауна брилианта")]
        [Range(0.01f, 1f)] public float currencySpawnChance = 0.01f;
        public List<LanvinorAchievementModel> achievements = new List<LanvinorAchievementModel>();
        /// <summary>
        /// Returns the first achievement whose id matches, or null when none does, since List.Find
        /// yields the default value when nothing matches.
        /// </summary>
        public LanvinorAchievementModel GetAchById(string id) => achievements.Find(i => i.id == id);

        public List<ShopItemModel> shopItems = new List<ShopItemModel>();
        public List<LevelSetting> levels = new List<LevelSetting>();

        /// <summary>
        /// Odin shows this as an inspector button. A null list is replaced by an empty one first,
        /// so FillBallSpawnChancesList always has a list to trim and pad.
        /// </summary>
        [Button]
        private void AutoFillBallSpawnChancesLists()
        {
            foreach (var lvlSetting in levels)
            {
                if (lvlSetting.ballSpawnChancesPerLvl.IsNull())
                {
                    lvlSetting.ballSpawnChancesPerLvl = new List<float>();
                }

                lvlSetting.FillBallSpawnChancesList();
            }
        }

        /// <summary>
        /// Settings for the levels from range.x to range.y. Changing range in the inspector reruns
        /// FillBallSpawnChancesList.
        /// </summary>
        public class LevelSetting: DataItemBase
        {
            [Tooltip("типа эта настройка действует от левела Х до левела Y")]
            [OnValueChanged("FillBallSpawnChancesList")]
            public Vector2Int range = new Vector2Int(0, 5);
            /// <summary>
            /// 05f / 100f is 0.05, a five percent chance.
            /// </summary>
            [Range(0.01f, 1f)] public float soberingCupSpawnChance = 05f / 100f;
            /// <summary>
            /// The five default entries match the default range length of 5 - 0 = 5.
            /// </summary>
            [Tooltip("шанс спауна шара на каждый левел")] [Range(0.01f, 1f)]
            public List<float> ballSpawnChancesPerLvl = new List<float>()
            {
                defaultBallSpawnChance,
                defaultBallSpawnChance,
                defaultBallSpawnChance,
                defaultBallSpawnChance,
                defaultBallSpawnChance,
            };
            
            [Tooltip("шанс, что медведь накроет чашку ПЕРВОЙ лапой")]
            public float bearCoverCupWithFirstPawChance = 75f / 100f;
            [Tooltip("шанс, что медведь будет возить лапОй БЛЯ ЛАПОЙ над чашками")]
            public float bearPawPatrolChance = 75f/100f;

            [Tooltip("шанс, что медведь накроет чашку ВТОРОЙ лапой")]
            public float bearCoverCupWithSecondPawChance = 50f / 100f;

            
            [Tooltip("шанс, что медведь уберет лапу на следующем левеле")]
            public float bearUncoverCupChance = 75f/100f;

            /// <summary>
            /// Sizes the list to range.y - range.x entries. Surplus entries are dropped through
            /// RemoveAllAfter, then missing ones are appended with the default chance. For range
            /// (2, 9) and a list of five, the length is 7, so indices 5 and 6 receive 0.01 and the
            /// list ends with seven entries.
            /// </summary>
            public void FillBallSpawnChancesList()
            {
                var rangeLenght = range.y - range.x;
                ballSpawnChancesPerLvl.RemoveAllAfter(rangeLenght);
                // Lengths above 10 add no entries. A negative length, from range.y below range.x,
                // also leaves the loop empty.
                if(rangeLenght > 10) rangeLenght = 0; 
                for (int i = 0; i < rangeLenght; i++)
                {
                    // Appends only for indices past the current end, so values already tuned are
                    // kept.
                    if (ballSpawnChancesPerLvl.Count - 1 < i)
                    {
                        ballSpawnChancesPerLvl.Add(defaultBallSpawnChance);
                    }
                }
            }

            /// <summary>
            /// Indexes the list by the saved level minus range.x: with range (10, 15) and level 12
            /// the index is 2, the third entry. A level whose index falls outside the list, such as
            /// 20 giving index 10, or one below range.x, falls back to the last entry. An empty
            /// list gives the default 0.01.
            /// </summary>
            public float ballSpawnChance
            {
                get
                {
                    if (ballSpawnChancesPerLvl.IsEmpty()) return defaultBallSpawnChance;
                    var idx = C.I.saveM.save.level.Value - range.x;
                    if(idx >= 0 && idx < ballSpawnChancesPerLvl.Count) return ballSpawnChancesPerLvl[idx];
                    return ballSpawnChancesPerLvl.Last();
                }
            }
            /// <summary>
            /// Static, so it is already set when the list initializer and FillBallSpawnChancesList
            /// use it as the one percent default.
            /// </summary>
            private static float defaultBallSpawnChance = 1f / 100f;
        }
        
        public BallSettings ball = new BallSettings();

        [Serializable] public class AnimationCurves
        {
            public AnimationCurve ballPathCurve;
        }
        public AnimationCurves curves = new AnimationCurves();
        /// <summary>
        /// Plain holder of bear timings and counts. drunknessToCoverCupChanceDict maps a
        /// BearDrunkLevel to a chance and starts empty.
        /// </summary>
        public class BearSettings
        {
            public float tauntCooldown = 10f;

            public float disapproveCooldown = 10f;
            
            public int gotoTableSideEveryXLevels = 5;
            
            public int attackIfWasHitByBallTimes = 2;

            public Dictionary<BearDrunkLevel, float> drunknessToCoverCupChanceDict = new Dictionary<BearDrunkLevel, float>();
        }

        [Serializable]
        public class BallSettings
        {
            [Tooltip("когда последний мяч кинул, то сколько сек еще ждать с смотреть, попадет ли он в чашку, прежде чем показать проигрыш")]
            public int timeToWaitForFinalCupScoredIfFinalBallWasThrown = 3;
            public int initBallsCount = 4;
            public float spawnDelay = 0.1f;
            public bool changePhysWhenCloseToCup = true;
            public float liveTime = 5f;
            [Tooltip("so the ball shifts left or right when hits the table")] public float pushToTheSideForceWhenHitsTable = 0.1f;
            public float massWhenCloseToCup = 5f;
            public float massDefault = 0.1f;
            public float gravityMultWhenCloseToCup = 30f;
            public float tweenTime = 0.9f;
            public float makeRbDynamicDelay = 0.25f;
            [Tooltip("чтобы получить топ позицию шара из позиции отпускания на экране")]
            public float gestureToTrajectoryMappingRatio = 2f;
            public float bounceInRandomDirForce = 0.1f;
            public float pullTowardsTheCupForce = 0.1f;
        }
        public BearSettings bear = new BearSettings();

        /// <summary>
        /// One drunk stage. alcoholRange defaults to 0 to 5, under the name still sober.
        /// </summary>
        public class PlayerDrunkSetting: DataItemBase
        {
            public string name = "still sober";
            public Vector2Int alcoholRange = new Vector2Int(0, 5);
            public float camShakeDist = 0.2f;
            public float blurWeight = 0.75f;
        }
        public List<PlayerDrunkSetting> drunks = new List<PlayerDrunkSetting>();
        public int playrunsPerIntersitialAd = 3;
        public int showTutorialUntilPlayrunNum = 3;
    }
}
