// Stand-in for DOTween (DG.Tweening), not the real library: a small replacement written from the scripts'
// calls, whose tweens move values over game time through the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T newValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, InFlash, OutElastic }
    public enum LoopType { Restart }
    public enum RotateMode { Fast }

    public class Tweener
    {
        internal object target, id;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1, completedLoops;
        /// <summary>
        /// A tween without SetEase runs linearly in this stub, while DOTween's default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;
        internal bool started, paused, complete, killed, autoKill = true;
        internal TweenCallback onComplete, onStepComplete;
        internal Func<Action<float>> startup;
        Action<float> apply;

        /// <summary>
        /// Waits the delay, takes the start value when it starts, then eases to the end value once a loop.
        /// </summary>
        internal void update(float deltaTime)
        {
            if (target is UnityEngine.Object o && o == null) killed = true;
            if (killed || paused || complete) return;
            waited += deltaTime;
            if (waited < delay) return;
            if (!started)
            {
                started = true;
                apply = startup();
                deltaTime = waited - delay;
            }
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                apply(1);
                completedLoops++;
                onStepComplete?.Invoke();
                if (loops >= 0 && completedLoops >= loops || duration <= 0)
                {
                    complete = true;
                    onComplete?.Invoke();
                    if (autoKill) killed = true;
                    return;
                }
                if (killed || paused) return;
                elapsed -= duration;
            }
            apply(evaluate(elapsed / duration));
        }

        internal void restart(bool includeDelay)
        {
            elapsed = 0;
            completedLoops = 0;
            complete = paused = false;
            waited = includeDelay ? 0 : delay;
            if (started) apply(0);
        }

        float evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InFlash:
                    // In this stub, InFlash is a plain quadratic ease-in: halfway through, t 0.5
                    // gives 0.25.
                    return t * t;
                case Ease.OutElastic:
                    return t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                default:
                    return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static GameObject runner;

        public static void Init() => ensureRunner();

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            add(null, duration, () =>
            {
                Vector3 from = getter();
                return t => setter(Vector3.LerpUnclamped(from, endValue, t));
            });

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            add(null, duration, () => t => setter(startValue + (endValue - startValue) * t));

        internal static Tweener add(object target, float duration, Func<Action<float>> startup)
        {
            ensureRunner();
            Tweener tweener = new Tweener { target = target, duration = duration, startup = startup };
            tweens.Add(tweener);
            return tweener;
        }

        internal static void kill(object target)
        {
            foreach (Tweener tweener in tweens)
                if (tweener.target == target) tweener.killed = true;
        }

        /// <summary>
        /// The tweens advance from a behaviour on an object of their own, kept across scene loads.
        /// </summary>
        static void ensureRunner()
        {
            if (runner != null) return;
            tweens.Clear();
            runner = new GameObject("[DOTween]");
            runner.AddComponent<TweenRunner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }

        internal static void update(float deltaTime)
        {
            foreach (Tweener tweener in tweens.ToArray()) tweener.update(deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    class TweenRunner : MonoBehaviour
    {
        void Update() => DOTween.update(Time.deltaTime);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.add(target, duration, () =>
            {
                Vector3 from = target.position;
                return t =>
                {
                    Vector3 v = Vector3.LerpUnclamped(from, endValue, t);
                    target.position = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
                };
            });

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) => moveAxis(target, endValue, duration, false, false);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => moveAxis(target, endValue, duration, false, true);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => moveAxis(target, endValue, duration, true, false);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => moveAxis(target, endValue, duration, true, true);

        static Tweener moveAxis(Transform target, float endValue, float duration, bool local, bool y) =>
            DOTween.add(target, duration, () =>
            {
                Vector3 start = local ? target.localPosition : target.position;
                float from = y ? start.y : start.x;
                return t =>
                {
                    Vector3 v = local ? target.localPosition : target.position;
                    if (y) v.y = from + (endValue - from) * t;
                    else v.x = from + (endValue - from) * t;
                    if (local) target.localPosition = v;
                    else target.position = v;
                };
            });

        /// <summary>
        /// Fast: the shortest way from the current rotation to the end one.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.add(target, duration, () =>
            {
                Quaternion from = target.rotation, to = Quaternion.Euler(endValue);
                return t => target.rotation = Quaternion.Slerp(from, to, t);
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.add(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t);
            });

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.add(target, duration, () =>
            {
                float from = target.orthographicSize;
                return t => target.orthographicSize = from + (endValue - from) * t;
            });

        /// <summary>
        /// Kills the tweens whose target this is.
        /// </summary>
        public static void DOKill(this Component target) => DOTween.kill(target);
    }

    /// <summary>
    /// Each does nothing on a null or killed tween; all but Kill return it for chaining.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        static Tweener set(Tweener tweener, Action<Tweener> change)
        {
            if (tweener != null && !tweener.killed) change(tweener);
            return tweener;
        }

        public static Tweener SetEase(this Tweener t, Ease ease) => set(t, x => x.ease = ease);
        /// <summary>
        /// The loop type is ignored in this stub, so every loop starts over from the start value,
        /// as LoopType.Restart does in DOTween.
        /// </summary>
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType) => set(t, x => x.loops = loops);
        public static Tweener SetDelay(this Tweener t, float delay) => set(t, x => x.delay = delay);
        public static Tweener SetId(this Tweener t, object id) => set(t, x => x.id = id);
        public static Tweener SetTarget(this Tweener t, object target) => set(t, x => x.target = target);
        public static Tweener SetAutoKill(this Tweener t, bool autoKillOnCompletion = true) => set(t, x => x.autoKill = autoKillOnCompletion);
        public static Tweener OnComplete(this Tweener t, TweenCallback action) => set(t, x => x.onComplete = action);
        public static Tweener OnStepComplete(this Tweener t, TweenCallback action) => set(t, x => x.onStepComplete = action);
        public static Tweener Pause(this Tweener t) => set(t, x => x.paused = true);
        public static Tweener Play(this Tweener t) => set(t, x => x.paused = false);
        public static Tweener Restart(this Tweener t, bool includeDelay = true) => set(t, x => x.restart(includeDelay));
        public static void Kill(this Tweener t) => set(t, x => x.killed = true);
    }
}
