// Stand-in for DOTween (DG.Tweening): tweens advanced each frame by a hidden runner, Penner eases, sequences.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    /// <summary>
    /// Only these eight eases exist here; DOTween's Ease enum has many more, such as the Sine,
    /// Expo, Elastic and Bounce families.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutQuad, InCubic, InOutCubic, OutCirc, InBack, OutBack }
    /// <summary>
    /// Only Fast exists here; DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float delay, duration, pos; // pos: time played after the delay
        internal bool unscaled, started, completed, killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool hasTarget, nested;
        internal int frame = Time.frameCount;
        internal abstract void Startup();
        internal abstract void Goto(float t); // t: time since start, 0..duration
        // Advances by dt; returns true when the tween is done.
        internal bool Step(float dt)
        {
            if (killed) return true;
            if (hasTarget && target == null) { killed = true; return true; }
            if (delay > 0) { delay -= dt; if (delay > 1e-4f) return false; dt = Math.Max(0, -delay); delay = 0; }
            if (!started) { started = true; Startup(); }
            pos = Math.Min(pos + dt, duration);
            if (pos > duration - 1e-4f) pos = duration; // float sums of frame times end on the right frame
            Goto(pos);
            if (pos < duration) return false;
            Complete();
            return true;
        }
        internal void Complete()
        {
            if (completed) return;
            completed = true;
            killed = true;
            onComplete?.Invoke();
        }
        internal static float Eval(Ease e, float t, float d)
        {
            if (d <= 0) return 1;
            float x = Mathf.Clamp01(t / d), s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InOutQuad: return x < .5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
                case Ease.InCubic: return x * x * x;
                case Ease.InOutCubic: return x < .5f ? 4 * x * x * x : 1 + 4 * (x - 1) * (x - 1) * (x - 1);
                case Ease.OutCirc: x -= 1; return Mathf.Sqrt(1 - x * x);
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                default: return 1 - (1 - x) * (1 - x); // OutQuad, DOTween's default
            }
        }
    }

    public class Tweener : Tween
    {
        Func<Action<float>> setup;
        Action<float> apply;
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target; hasTarget = target is object; this.duration = duration; this.setup = setup;
            DOTween.Add(this);
        }
        internal override void Startup() => apply = setup();
        internal override void Goto(float t) => apply(Eval(ease, t, duration));
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        class Callback : Tween { internal override void Startup() { } internal override void Goto(float t) { } }
        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }
        internal Sequence Put(float at, Tween t)
        {
            t.nested = true; at += t.delay; t.delay = 0;
            duration = Math.Max(duration, at + t.duration);
            items.Add((at, t));
            return this;
        }
        internal Sequence Put(float at, TweenCallback cb) => Put(at, new Callback { onComplete = cb });
        internal override void Startup() { }
        /// <summary>
        /// SetEase on a Sequence has no effect here, since each child tween is stepped by raw time;
        /// DOTween applies a sequence's ease to its whole timeline.
        /// </summary>
        internal override void Goto(float t)
        {
            foreach (var (at, tw) in items.ToArray()) if (t >= at - 1e-4f && !killed) tw.Step(Math.Max(0, t - at - tw.pos));
        }
        internal void KillNested() { foreach (var i in items) i.t.Kill(); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;
        class Runner : MonoBehaviour { void Update() => Tick(); }
        // A fresh engine (app start) has no tweens.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() { runner = null; tweens.Clear(); }
        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }
        static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.nested || t.killed) { tweens.Remove(t); continue; }
                if (t.frame == Time.frameCount) continue; // a new tween starts moving on the next frame
                bool done;
                try { done = t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Console.Error.WriteLine("[DOTween] tween killed by " + e); t.killed = done = true; }
                if (done) tweens.Remove(t);
            }
        }
        public static Sequence Sequence() => new Sequence();
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new Tweener(null, duration, () => { float s = getter(); return e => setter(s + (endValue - s) * e); });
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => new Tweener(null, duration, () => { Color s = getter(); return e => setter(s + (endValue - s) * e); });
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => new Tweener(null, duration, () => e => setter(startValue + (endValue - startValue) * e));
        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
            => new Tweener(target, duration, () => { float s = get(); return e => set(s + (end - s) * e); });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Put(s.duration, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Put(atPosition, t);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Put(atPosition, callback);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed) return;
            if (complete)
            {
                if (t is Sequence sq) { sq.delay = 0; sq.Step(float.MaxValue); }
                else { if (!t.started) { t.started = true; t.Startup(); } t.Goto(t.duration); t.Complete(); }
            }
            t.killed = true;
            if (t is Sequence s) s.KillNested();
        }
        // A tween that ran to its end stays complete after it is killed.
        public static bool IsComplete(this Tween t) => t.completed;
        /// <summary>
        /// Play does nothing here, since no tween here can be paused; in DOTween it resumes a
        /// paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector3Tween(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d)
            => new Tweener(t, d, () => { Vector3 s = get(); return e => set(s + (end - s) * e); });
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => Vector3Tween(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        /// <summary>
        /// The snapping argument is ignored here and in the other shortcuts that take it; DOTween
        /// rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector3Tween(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
        // Fast: each Euler axis turns the short way round.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new Tweener(t, duration, () =>
            {
                Vector3 s = t.localEulerAngles, d = endValue - s;
                d = new Vector3(Mathf.DeltaAngle(0, d.x), Mathf.DeltaAngle(0, d.y), Mathf.DeltaAngle(0, d.z));
                return e => t.localRotation = Quaternion.Euler(s + d * e);
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => DOTween.Float(t, () => t.anchoredPosition.x, x => { var p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => DOTween.Float(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOFade(this CanvasGroup t, float endValue, float duration)
            => DOTween.Float(t, () => t.alpha, a => t.alpha = a, endValue, duration);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource t, float endValue, float duration)
            => DOTween.Float(t, () => t.volume, v => t.volume = v, endValue, duration);
        public static Tweener DOPitch(this AudioSource t, float endValue, float duration)
            => DOTween.Float(t, () => t.pitch, v => t.pitch = v, endValue, duration);
    }
}
