// Stand-in for DOTween's core (DG.Tweening): Tween, Tweener, Sequence, eases, advanced each frame by the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only three eases, where DOTween has many more; the OutQuad default set on
    /// Tween matches DOTween's default ease.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuint
    }

    /// <summary>
    /// Only two of DOTween's rotate modes exist here.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        // active, playedOnce and position are read by the project's DOTweenCYInstruction.
        public bool active = true;
        public bool playedOnce;
        public float position;
        internal object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal bool isComplete;
        internal bool nested;
        private float _elapsed;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Moves to time t (seconds after the delay), applies, fires callbacks.
        internal void Goto(float t)
        {
            if (t < 0 || isComplete)
            {
                return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Startup();
            }
            position = Math.Min(t, duration);
            Apply(position);
            onUpdate?.Invoke();
            if (t >= duration)
            {
                isComplete = true;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
            }
        }

        internal void Advance(float dt)
        {
            _elapsed += dt;
            Goto(_elapsed - delay);
        }

        internal virtual void Startup()
        {
        }

        internal abstract void Apply(float time);

        internal float Eased(float time)
        {
            float k = duration > 0 ? time / duration : 1f;
            if (curve != null)
            {
                Keyframe[] keys = curve.keys;
                float len = keys != null && keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return curve.Evaluate(k * len);
            }
            switch (ease)
            {
                case Ease.Linear:
                    return k;
                case Ease.OutQuint:
                    float q = 1 - k;
                    return 1 - q * q * q * q * q;
                default:
                    return k * (2 - k);
            }
        }

        internal void DoKill(bool complete)
        {
            if (complete && active)
            {
                Goto(float.MaxValue);
            }
            active = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            _apply = apply;
        }

        internal override void Startup() => _startup?.Invoke();

        internal override void Apply(float time)
        {
            // A nested tween whose target is gone just stops touching it.
            if (!TargetGone)
            {
                _apply(Eased(time));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private readonly List<bool> _fired = new List<bool>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            t.nested = true;
            Add(t, null);
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(null, callback);
            return this;
        }

        private void Add(Tween t, TweenCallback cb)
        {
            _items.Add((duration, t, cb));
            _fired.Add(false);
        }

        internal override void Apply(float time)
        {
            bool end = time >= duration;
            for (int i = 0; i < _items.Count; i++)
            {
                var (start, t, cb) = _items[i];
                if (time < start && !end)
                {
                    break;
                }
                if (t != null)
                {
                    t.Goto(end ? float.MaxValue : time - start - t.delay);
                }
                else if (!_fired[i])
                {
                    _fired[i] = true;
                    cb?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _registered;

        internal static void Add(Tween t)
        {
            if (!_registered)
            {
                _registered = true;
                Player.Register(100, Tick);
                Player.Resetting += () => _tweens.Clear();
            }
            _tweens.Add(t);
        }

        // Tweens made during this pass start on the next frame; nested ones are driven by their sequence.
        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || t.nested)
                {
                    continue;
                }
                if (t.target != null && t.TargetGone)
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (t.isComplete)
                {
                    t.active = false;
                }
            }
            _tweens.RemoveAll(t => !t.active || t.nested);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && !t.nested && Equals(t.target, target))
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
        }

        public static Tweener To(Func<long> getter, Action<long> setter, long endValue, float duration)
        {
            long from = 0;
            return new Tweener(null, duration, () => from = getter(), k => setter((long)Math.Round(from + (endValue - from) * (double)k)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.curve = curve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>
        /// This stub has no loops, so the step callback fires once, just before onComplete; DOTween
        /// fires it at the end of every loop.
        /// </summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on creation, so this only returns the tween.
        public static T Play<T>(this T t) where T : Tween => t;

        public static bool IsComplete(this Tween t) => t.isComplete;

        /// <summary>
        /// With no loops, this gives only 0 or 1, whereas DOTween counts the loops that have
        /// finished.
        /// </summary>
        public static int CompletedLoops(this Tween t) => t.isComplete ? 1 : 0;
    }
}
