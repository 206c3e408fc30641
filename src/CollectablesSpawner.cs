/*
 * Half a second after DecideIfShouldSpawn is called, it spawns a pickup on a random paw target
 * that holds a cup, but only when neither tracked pickup is still uncollected; Dispose destroys
 * the tracked pickups.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvinor;
using System;
using Sirenix.OdinInspector;
using MovementEffects;

namespace Game
{
    public class CollectablesSpawner<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        [DisableInEditorMode]
        public Collectable currency;
        [DisableInEditorMode]
        public Collectable ball;

        [FindObjectsOfTypeArray]
        BearPawTarget[] bearPawTargets;

        protected override void OnInit() { }

        public void DecideIfShouldSpawn()
        {
            Timing.CallDelayed(0.5f, () =>
            {
                if (currency && !currency.collected || ball && !ball.collected)
                    return;

                // The ball roll comes first, and currency is rolled only if it fails: with
                // ballSpawnChance 0.2 and currencySpawnChance 0.5, a ball spawns 20% of the time
                // and currency 0.8 × 0.5 = 40% of the time.
                bool spawnBall = UnityEngine.Random.value < G.I.currLevelSetting.ballSpawnChance;

                if (!spawnBall)
                {
                    if (UnityEngine.Random.value > P.I.currencySpawnChance)
                        return;
                }

                // Indices 1 to 3 are read, so the array needs at least four entries; only targets
                // with a recorded cup qualify.
                List<BearPawTarget> cupTargets = new List<BearPawTarget>{ bearPawTargets[1], bearPawTargets[2], bearPawTargets[3] }.FindAll(i => i.cup);
                if (cupTargets.IsEmpty())
                    return;

                currency = A.I.Get<Collectable>(spawnBall ? "collectable ball" : "collectable currency").InstantiateAsPrefab(cupTargets.Random().transform).InitAndReturn();
            });
        }

        public void Dispose()
        {
            currency?.DestroyGO();
            ball?.DestroyGO();
        }
    }

    [DisallowMultipleComponent]
    public sealed class CollectablesSpawner : CollectablesSpawner<CollectablesSpawner>
    {
        
    }
}
