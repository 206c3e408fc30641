/*
 * Keeps two pools of cups, common and sobering, and places a fresh rack of cups into slot
 * positions taken from the cups found under this object at init. SpawnAll fills every slot from
 * one pool or the other, staggers each cup's spawn effect, then raises CupHolderSpawnAllEvent.
 * Cups go back to sleep when they report their scored effect is done. _Reset cancels pending spawn
 * effects and puts every cup to sleep.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game {
    public class CupsHolder<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        #region Fields

        public float spawnDelay = 0.2f;

        /// <summary>
        /// Only 'Common' cups pool
        /// </summary>
        [DisableInEditorMode]
        public LanvinorPool<Cup> commonPool;

        [DisableInEditorMode]
        public LanvinorPool<Cup> soberingCupsPool;

        [DisableInEditorMode]
        public List<Vector3> spawnPositions;

        #endregion

        /// <summary>
        /// Builds a new list from both pools' awake cups on each read, so AllCleared and OneCupLeft
        /// each build it again.
        /// </summary>
        public List<Cup> ActiveCups => commonPool.awakeList.Concat(soberingCupsPool.awakeList).ToList();

        protected override void OnInit() {
            commonPool = LanvinorPool.CreateComponentPool<Cup>(LanvinorSingletonScriptableObject<A>.I.Get<Cup>("common cup"), transform,
                i => i.SetGOActive(true),
                i => i.SetGOActive(false));

            soberingCupsPool = LanvinorPool.CreateComponentPool<Cup>(LanvinorSingletonScriptableObject<A>.I.Get<Cup>("sobering cup"), transform,
                i => i.SetGOActive(true),
                i => i.SetGOActive(false));

            // The cups already placed under the holder are split by isSobering into the matching
            // pools before the slots are read from them.
            var allCups = GetComponentsInChildren<Cup>().ToList();

            commonPool.Add(allCups.FindAll(i => !i.isSobering));
            soberingCupsPool.Add(allCups.FindAll(i => i.isSobering));

            // The slot list holds one local position per child cup, in GetComponentsInChildren
            // order, so a rack of N placed cups gives N slots.
            spawnPositions = allCups.Select(i => i.transform.localPosition).ToList();
        }

        public void _Reset() {
            // The spawn delayed calls are tagged with SetTarget(this), so killing by this target
            // drops any spawn effect still waiting.
            DOTween.Kill(this);
            commonPool.SetToSleepAll();
            soberingCupsPool.SetToSleepAll();
        }

        public bool AllCleared => ActiveCups.IsEmpty() || ActiveCups.TrueForAll(i => i.scored);

        public bool OneCupLeft => ActiveCups.Count == 1;

        public void ShowDieAnim() {
            ActiveCups.ForEach(i => i.SetPhysEnabled(true));
        }

        public void SpawnAll() {
            DOTween.Kill(this);

            for (var i = 0; i < spawnPositions.Count; i++) {
                var pos = spawnPositions[i];
                // Each slot picks its pool from a fresh call to G.I.ShouldSpawnSoberingCup, so one
                // rack can mix both kinds.
                var cup = G.I.ShouldSpawnSoberingCup() ? soberingCupsPool.Get() : commonPool.Get();

                cup.Init();
                cup._Reset();

                cup.transform.localPosition = pos;
                cup.ScoredFxCompleteEvent += OnCupScoredFxCompleteEvent;
                // The spawn effects are staggered by slot index: with spawnDelay 0.2, slot 3 plays
                // its effect 0.6 s after SpawnAll.
                DOVirtual.DelayedCall(spawnDelay * i, () => { cup.ShowSpawnFx(); })
                    .SetTarget(this);
            }

            // Right after spawning this is true only if every cup fetched is already scored; in
            // that case it spawns again and the event is not raised. A rack with no slots fetches
            // no cup, so it is not spawned again.
            if (spawnPositions.Count > 0 && AllCleared) {
                SpawnAll();
            } else {
                this.AddEvent(new CupHolderSpawnAllEvent());
            }
        }

        /// <summary>
        /// The cup is passed to both pools, because the handler does not record which pool it came
        /// from.
        /// </summary>
        void OnCupScoredFxCompleteEvent(Cup cup) {
            commonPool.SetToSleep(cup);
            soberingCupsPool.SetToSleep(cup);
        }
    }

    [DisallowMultipleComponent]
    public sealed class CupsHolder : CupsHolder<CupsHolder> {}
}
