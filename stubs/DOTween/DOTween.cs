// Stand-in for DOTween (tweening library): the DO* shortcuts on transforms, run on game frames with their ease, delay and completion callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG { internal static class NamespaceAnchor { } }
namespace DG.Tweening.Core { internal static class NamespaceAnchor { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub; DOTween's Ease has many more, and its default, OutQuad,
    /// is the curve Eased uses when none is set.
    /// </summary>
    public enum Ease { OutBack, Flash }

    public class Tween
    {
        internal Component target;
        internal float duration, delay, elapsed;
        internal bool unscaled, started, killed, punch;
        internal Ease? ease;
        internal int createdFrame;
        internal TweenCallback onComplete;
        internal Action begin;            // reads the start value when the tween starts (after its delay)
        internal Action<float> apply;     // sets the value for an eased progress
        internal Action finish;           // sets the end value exactly

        internal float Eased(float t)
        {
            if (ease == null) return punch ? t : 1f - (1f - t) * (1f - t); // default: out-quad
            if (ease == Ease.OutBack) { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            return t + Mathf.Sin(t * Mathf.PI * 3f) * 0.2f * (1f - t);     // Flash: flickers on its way to the end
        }
    }

    public class Tweener : Tween { }

    /// <summary>Runs the live tweens once per engine frame.</summary>
    internal static class TweenRunner
    {
        static readonly List<Tween> live = new List<Tween>();
        static int lastFrame;

        internal static Tweener Add(Component target, float duration, Action begin, Action<float> apply, Action finish)
        {
            if (Time.frameCount < lastFrame) live.Clear(); // the engine was reset
            lastFrame = Time.frameCount;
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply, finish = finish, createdFrame = Time.frameCount };
            live.Add(t);
            Engine.EachFrame -= Tick;
            Engine.EachFrame += Tick;
            return t;
        }

        internal static int Kill(Component target, bool complete)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                t.killed = true; live.Remove(t); n++;
                if (complete && t.target != null) { if (!t.started) Begin(t); Complete(t); }
            }
            return n;
        }

        static void Begin(Tween t) { t.started = true; if (t.begin != null) t.begin(); }

        static void Complete(Tween t)
        {
            try { t.finish(); if (t.onComplete != null) t.onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Tick()
        {
            lastFrame = Time.frameCount;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; live.Remove(t); continue; } // target destroyed: dropped silently
                if (t.createdFrame == Time.frameCount) continue;
                float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.delay > 0f) { t.delay -= dt; if (t.delay > 0f) continue; dt = -t.delay; t.delay = 0f; }
                try
                {
                    if (!t.started) Begin(t);
                    t.elapsed += dt;
                    if (t.elapsed < t.duration) { t.apply(t.Eased(t.elapsed / t.duration)); continue; }
                }
                catch (Exception e) { Debug.LogException(e); }
                t.killed = true; live.Remove(t);
                Complete(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>true: runs on unscaled time, so it plays while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }

        /// <summary>
        /// snapping is ignored in this stub, as in DOLocalMove below; in DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            return TweenRunner.Add(target, duration, () => from = target.position,
                e => target.position = Lerp(from, endValue, e), () => target.position = endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.localPosition;
            return TweenRunner.Add(target, duration, () => from = target.localPosition,
                e => target.localPosition = Lerp(from, endValue, e), () => target.localPosition = endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
            return TweenRunner.Add(target, duration, () => from = target.localRotation,
                e => target.localRotation = Quaternion.Slerp(from, to, e), () => target.localRotation = to);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return TweenRunner.Add(target, duration, () => from = target.localScale,
                e => target.localScale = Lerp(from, endValue, e), () => target.localScale = endValue);
        }

        /// <summary>Shakes the scale toward punch and back with vibrato swings that die out; it ends at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = target.localScale;
            Tweener t = TweenRunner.Add(target, duration, () => from = target.localScale, e =>
            {
                float s = Mathf.Sin(Mathf.Max(1, vibrato) * Mathf.PI * e);
                if (s < 0f) s *= Mathf.Clamp01(elasticity);
                target.localScale = from + punch * (s * (1f - e));
            }, () => target.localScale = from);
            t.punch = true;
            return t;
        }

        /// <summary>Stops the tweens on this target; with complete, they first jump to their end and call back.</summary>
        public static int DOKill(this Component target, bool complete = false) { return TweenRunner.Kill(target, complete); }
    }
}
