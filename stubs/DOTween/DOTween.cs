// Stand-in for DOTween (DG.Tweening): tweens over simulated time, run by a hidden DontDestroyOnLoad behaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }
    public enum UpdateType { Normal, Fixed }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal UpdateType updateType;
        internal bool unscaled, started, active = true;
        internal AnimationCurve ease;
        internal TweenCallback onComplete;
        const float Eps = 1e-4f;

        internal Tween(float duration, object target)
        {
            this.duration = duration;
            this.target = target;
            DOTweenRunner.Tweens.Add(this);
        }

        public void Kill() => active = false;

        internal virtual bool Has(object o) => target == o || this == o;
        internal virtual void Begin() { }
        internal virtual void Apply(float p) { }

        // Advances by dt; returns the time left over once the tween has ended, or -1 while it runs.
        internal virtual float Step(float dt)
        {
            if (target is UnityEngine.Object o && !o) active = false;
            if (!active) return dt;
            if (!started)
            {
                delay -= dt;
                if (delay > Eps) return -1;
                dt = Math.Max(-delay, 0);
                started = true;
                Begin();
            }
            elapsed += dt;
            if (duration > 0)
                while (elapsed + Eps >= duration && (loops < 0 || loopsDone + 1 < loops)) { elapsed = Math.Max(elapsed - duration, 0); loopsDone++; }
            bool end = loops >= 0 && elapsed + Eps >= duration;
            float p = end || duration <= 0 ? 1 : elapsed / duration;
            if (loopType == LoopType.Yoyo && loopsDone % 2 == 1) p = 1 - p;
            Apply(ease != null ? ease.Evaluate(p) : p);
            if (!end || !active) return -1;
            active = false;
            onComplete?.Invoke();
            return Math.Max(elapsed - duration, 0);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration, object target) : base(duration, target) { }
        public abstract Tweener ChangeStartValue(object value);
        public abstract Tweener ChangeEndValue(object value);
        internal void Rewind() { elapsed = 0; loopsDone = 0; }
    }

    sealed class ValueTween<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        T from, to;
        bool fromSet;

        internal ValueTween(Func<T> get, Action<T> set, T to, float duration, object target, Func<T, T, float, T> lerp) : base(duration, target)
        {
            this.get = get; this.set = set; this.to = to; this.lerp = lerp;
        }

        internal ValueTween<T> From(T value) { from = value; fromSet = true; return this; }
        internal override void Begin() { if (!fromSet) from = get(); }
        internal override void Apply(float p) => set(lerp(from, to, p));
        public override Tweener ChangeStartValue(object value) { From((T)value); Rewind(); return this; }
        public override Tweener ChangeEndValue(object value) { to = (T)value; Rewind(); return this; }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        int index;

        internal Sequence() : base(0, null) { }

        public Sequence Append(Tween t)
        {
            DOTweenRunner.Tweens.Remove(t);
            tweens.Add(t);
            return this;
        }

        internal override bool Has(object o) => base.Has(o) || tweens.Exists(t => t.Has(o));

        /// <summary>
        /// Steps the appended tweens strictly one after another, handing each the time the previous
        /// one left over; the sequence's own loops, delay and ease are never read, unlike DOTween,
        /// where SetLoops, SetDelay and SetEase apply to a Sequence.
        /// </summary>
        internal override float Step(float dt)
        {
            for (; index < tweens.Count && active; index++)
                if ((dt = tweens[index].Step(dt)) < 0) return -1;
            if (!active) return dt;
            active = false;
            onComplete?.Invoke();
            return dt;
        }
    }

    sealed class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static List<Tween> Tweens
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<DOTweenRunner>();
                }
                return instance.tweens;
            }
        }

        internal static int Kill(object target)
        {
            if (!instance) return 0;
            int n = 0;
            foreach (var t in instance.tweens)
                if (t.active && t.Has(target)) { t.active = false; n++; }
            return n;
        }

        void Update() => Run(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        void FixedUpdate() => Run(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);

        void Run(UpdateType type, float dt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.updateType == type)
                    try { t.Step(t.unscaled ? unscaledDt : dt); }
                    catch (Exception e) { t.active = false; Debug.LogException(e); }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new ValueTween<float>(getter, setter, endValue, duration, null, Lerp);

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
            new ValueTween<float>(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration, null, Lerp);

        public static Sequence Sequence() => new Sequence();
        public static int Kill(object target) => DOTweenRunner.Kill(target);

        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            new Tween(delay, null) { onComplete = callback, unscaled = ignoreTimeScale };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.ease = curve; return t; }
        public static T SetUpdate<T>(this T t, UpdateType type, bool isIndependentUpdate = false) where T : Tween { t.updateType = type; t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float d) =>
            new ValueTween<Vector3>(get, set, to, d, t, DOTween.Lerp);

        static Tweener Rot(Transform t, Func<Quaternion> get, Action<Quaternion> set, Quaternion to, float d) =>
            new ValueTween<Quaternion>(get, set, to, d, t, Slerp);

        public static Tweener DOMove(this Transform t, Vector3 to, float d) => V3(t, () => t.position, v => t.position = v, to, d);
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float d) => V3(t, () => t.localPosition, v => t.localPosition = v, to, d);
        public static Tweener DOScale(this Transform t, Vector3 to, float d) => V3(t, () => t.localScale, v => t.localScale = v, to, d);
        public static Tweener DORotate(this Transform t, Vector3 euler, float d) => Rot(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(euler), d);
        public static Tweener DORotateQuaternion(this Transform t, Quaternion to, float d) => Rot(t, () => t.rotation, q => t.rotation = q, to, d);
        public static Tweener DOLocalRotate(this Transform t, Vector3 euler, float d) => Rot(t, () => t.localRotation, q => t.localRotation = q, Quaternion.Euler(euler), d);

        public static Tweener DOFieldOfView(this Camera c, float to, float d) =>
            new ValueTween<float>(() => c.fieldOfView, v => c.fieldOfView = v, to, d, c, DOTween.Lerp);

        public static Tweener DOAlpha(this CanvasGroup g, float to, float d) =>
            new ValueTween<float>(() => g.alpha, v => g.alpha = v, to, d, g, DOTween.Lerp);

        // Catmull-Rom through the points (the first is the start), at constant speed along the curve.
        public static Tweener DOPath(this Transform t, Vector3[] path, float d, PathType type, PathMode mode, int resolution = 10)
        {
            var n = path.Length;
            var pts = new List<Vector3>();
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = i > 0 ? path[i - 1] : path[0] * 2 - path[1], p1 = path[i], p2 = path[i + 1],
                    p3 = i + 2 < n ? path[i + 2] : path[n - 1] * 2 - path[n - 2];
                for (int s = 0; s < resolution; s++)
                {
                    float u = s / (float)resolution, u2 = u * u, u3 = u2 * u;
                    pts.Add((p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2 + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f);
                }
            }
            pts.Add(path[n - 1]);
            var len = new float[pts.Count];
            for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + (pts[i] - pts[i - 1]).magnitude;
            Vector3 At(float p)
            {
                float x = Mathf.Clamp01(p) * len[len.Length - 1];
                int i = 1;
                while (i < len.Length - 1 && len[i] < x) i++;
                float seg = len[i] - len[i - 1];
                return DOTween.Lerp(pts[i - 1], pts[i], seg > 0 ? (x - len[i - 1]) / seg : 1);
            }
            // The tween jumps to path[0] when it starts and moves from there, unlike DOTween,
            // whose DOPath starts from the transform's current position and treats every given
            // point as a waypoint.
            return new ValueTween<Vector3>(() => t.position, v => t.position = v, path[n - 1], d, t, (a, b, p) => At(p)).From(path[0]);
        }

        public static int DOKill(this Component target) => DOTween.Kill(target);

        static Quaternion Slerp(Quaternion a, Quaternion b, float p)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, s = 1;
            if (dot < 0) { dot = -dot; s = -1; }
            float wa = 1 - p, wb = p;
            if (dot < 0.9995f)
            {
                float th = (float)Math.Acos(dot), sin = (float)Math.Sin(th);
                wa = (float)Math.Sin(wa * th) / sin;
                wb = (float)Math.Sin(p * th) / sin;
            }
            wb *= s;
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
