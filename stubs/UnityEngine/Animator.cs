// Stand-in for Unity's Animator: plays named clips on scaled time and fires their animation events through SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public AnimationClip() { name = ""; }
        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public RuntimeAnimatorController() { name = ""; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] AnimationClip clip;
        [NonSerialized] float t = -1;
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName)
        {
            clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            t = -1;
            if (clip == null) Debug.LogWarning($"Animator.Play: no state {stateName} on {name}");
        }
        /// <summary>
        /// Plays the state of that name at once; Unity's SetTrigger instead sets a trigger
        /// parameter that the controller's transitions consume.
        /// </summary>
        public void SetTrigger(string name) => Play(name);
        /// <summary>
        /// Stored at once, with dampTime and deltaTime ignored; Unity eases the parameter toward
        /// the value.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;

        void OnEnable()
        {
            if (clip == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
                Play(runtimeAnimatorController.animationClips[0].name);
        }

        void Update()
        {
            var c = clip;
            if (c == null) return;
            float from = t;
            t = Math.Max(t, 0) + Time.deltaTime;
            foreach (var e in c.events.OrderBy(e => e.time).ToList())
            {
                if (e.time > from && e.time <= t) gameObject.SendMessage(e.functionName);
                if (clip != c) return;
            }
            // Each clip plays once and then stops here; in Unity a clip set to loop keeps playing.
            if (t >= c.length) clip = null;
        }
    }
}
