// Stand-in for More Effective Coroutines (MovementEffects.Timing): delayed and periodic calls on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public struct CoroutineHandle
    {
        internal int id;
    }

    /// <summary>
    /// Runs only plain delayed and periodic callbacks, while MEC's Timing also runs
    /// IEnumerator&lt;float&gt; coroutines through RunCoroutine.
    /// </summary>
    public sealed class Timing : MonoBehaviour
    {
        sealed class Job
        {
            public int id;
            public float timeframe, period, elapsed, sincePeriod;
            public Action action, onDone;
            public bool periodic, dead;
        }

        static Timing instance;
        static int lastId;
        const float Eps = 1e-4f;
        readonly List<Job> jobs = new List<Job>();

        static CoroutineHandle Add(Job job)
        {
            if (!instance)
            {
                var go = new GameObject("[Timing]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Timing>();
            }
            job.id = ++lastId;
            instance.jobs.Add(job);
            return new CoroutineHandle { id = job.id };
        }

        public static CoroutineHandle CallDelayed(float delay, Action action) =>
            Add(new Job { timeframe = delay, action = action });

        public static CoroutineHandle CallPeriodically(float timeframe, float period, Action action, Action onDone = null) =>
            Add(new Job { timeframe = timeframe, period = period, action = action, onDone = onDone, periodic = true });

        public static void KillCoroutines(CoroutineHandle handle)
        {
            if (instance && handle.id != 0) instance.jobs.ForEach(j => j.dead |= j.id == handle.id);
        }

        void Update()
        {
            foreach (var j in jobs.ToArray())
                if (!j.dead)
                    try { Step(j, Time.deltaTime); }
                    catch (Exception e) { j.dead = true; Debug.LogException(e); }
            jobs.RemoveAll(j => j.dead);
        }

        static void Step(Job j, float dt)
        {
            j.elapsed += dt;
            if (j.periodic)
            {
                for (j.sincePeriod += dt; j.sincePeriod + Eps >= j.period && !j.dead; j.sincePeriod -= j.period) j.action();
                if (j.elapsed + Eps < j.timeframe || j.dead) return;
                j.dead = true;
                j.onDone?.Invoke();
            }
            else if (j.elapsed + Eps >= j.timeframe)
            {
                j.dead = true;
                j.action();
            }
        }
    }
}
