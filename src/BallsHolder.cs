/*
 * Keeps at most one ready ball drawn from a pool. Spawn takes a ball, resets it, subscribes to its
 * end events and slides it from the spawn point into place. Throw launches that ball and clears
 * the reference so the next Spawn makes a new one. A timeout or destruction puts the ball back to
 * sleep in the pool.
 */
using System;
using DG.Tweening;
using Lanvinor;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;
namespace Game
{
    [DisallowMultipleComponent]
    public sealed class BallsHolder : BallsHolder<BallsHolder>
    {
    }
    
    public class BallsHolder<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        public Transform ballSpawnPos;
        public float gotoInitPosTweenTime = 0.3f;
        
        [DisableInEditorMode] public Ball ball;
        [DisableInEditorMode] public LanvinorPool<Ball> pool;

        /// <summary>
        /// True once every pooled ball, held or thrown, is asleep again.
        /// </summary>
        public bool AllDisposed => pool.awakeList.IsEmpty();
        
        protected override void OnInit()
        {
            // Removes balls left in the hierarchy before the pool takes over creating them.
            this.DestroyChildren<Ball>();
            pool = LanvinorPool.CreateComponentPool(A.I.Get<Ball>(), transform, i => i.SetGOActive(true), i => i.SetGOActive(false));
        }
        
        public void _Reset()
        {
            ball = null;
            pool.SetToSleepAll();
        }

        public void Spawn()
        {
            if (!ball)
            {
                ball = pool.Get().InitAndReturn();
                // Reset runs before positioning because it zeroes tweenable; the world spawn
                // position is set afterwards, then tweened back to the local origin.
                ball._Reset();
                
                ball.DestroyEvent += OnBallDestroy;
                ball.LifeTimeOutEvent += OnBallLifeTimeOut;
                
                ball.tweenable.position = ballSpawnPos.position;
                ball.tweenable.DOLocalMove(Vector3.zero, gotoInitPosTweenTime);
                ball.spawnedOnLvl = C.I.saveM.save.level.Value;
            }
        }
        
        void OnBallLifeTimeOut(Ball b)
        {
            Dispose(b);
        }

        void OnBallDestroy(ILanvinorComponent i)
        {
            Dispose(i as Ball);
        }
        
        public void Dispose(Ball b)
        {
            pool.SetToSleep(b);
        }

        public void Throw(ThrowBallData throwBallData)
        {
            if (ball)
            {
                ball.Throw(throwBallData);
                // Dropping the reference lets Spawn create another ball, while the thrown one
                // still returns to the pool through its subscribed events.
                ball = null;
            }
        }
    }
}
