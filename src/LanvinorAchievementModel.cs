/*
 * Describes one achievement: identifiers, a condition and reward payload, and a 0–1 progress
 * value. Progress changes through Progress01, which only moves it upward, clamps and logs it, and
 * adds a progressed event, then an unlocked event once it reaches 1. Unlocked is derived from
 * progress, so setting it just routes 1 or 0 into that same setter.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Lanvinor;

namespace Game
{
    public class LanvinorAchievementModel : Lanvinor.DataItemBase
    {
        [UnityEngine.Tooltip("Achievement_1")]
        public string id;
        
        [UnityEngine.Tooltip("Rookie")]
        public string referenceName;
        
        [UnityEngine.Tooltip("com.examplestudio.SampleGame.Rookie")]
        public string gameCenterId;
        
        [UnityEngine.Tooltip("что значат кондишены - скор / локация / левел / етц")]
        public string statName;
        
        [FoldoutGroup("cond")]
        public string conditionStr;
        
        [FoldoutGroup("cond")]
        public float conditionFloat;
        
        [FoldoutGroup("cond")]
        public double conditionDouble;
        
        [FoldoutGroup("cond")]
        public int conditionInt;

        [FoldoutGroup("rew")]
        public int rewardInt;
        
        [FoldoutGroup("rew")]
        public int rewardFloat;
        
        [FoldoutGroup("rew")]
        public int rewardDouble;
        
        [FoldoutGroup("rew")]
        public bool rewardBool;
        
        [FoldoutGroup("rew")]
        public string rewardString;
        
        [UnityEngine.Tooltip("0 - 1")]
        public float progress01ActualVal;

        public float Progress0100 => progress01ActualVal * 100;
        
        public float Progress01
        {
            get { return progress01ActualVal; }
            set
            {
                // This check runs before clamping: with progress 0.4, setting 0.2 or -1 is
                // ignored, while 1.3 passes and is clamped to 1.
                if (value < progress01ActualVal)
                    return;
                // Once progress reaches 1, every later assignment is dropped, so the unlocked
                // event cannot be added twice.
                if (Unlocked)
                    return;
                
                progress01ActualVal = Mathf.Clamp01(value);
                Log.Verbose($"LanvinorAchievementModel Progress01 progress01ActualVal={progress01ActualVal}");
                
                this.AddEvent(new AchievementProgressedEvent()
                {
                    id = this.id
                });

                // Checked after the update, so the progressed event always comes first.
                if (Unlocked)
                    this.AddEvent(new AchievementUnlockedEvent()
                    {
                        id = this.id
                    });
            }
        }

        [ShowInInspector][DisableInEditorMode]
        public bool Unlocked
        {
            get { return Progress01 >= 1.0f; }
            set { Progress01 = value ? 1 : 0; }
        }
 
    }
}
