// Stand-in for LeanTween (tweening library): the static tween starters the game calls and the LTDescr settings, run on game frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Only seven easing types exist here. LeanTween's own LeanTweenType has many more, such as in-out,
/// bounce, elastic and punch curves, so code that names any of those does not compile against this
/// stub.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad, easeInCubic, easeOutCubic, easeOutCirc, easeOutExpo, easeOutBack }

/// <summary>One running tween: what it changes, its timing and its callbacks.</summary>
public class LTDescr
{
    enum Loop { Once, Clamp, PingPong }
    static int nextId;

    internal GameObject target;
    internal float duration, delay, elapsed;
    internal bool started, done, paused, unscaled, frames, backwards;
    internal int createdFrame, loopsLeft = 1; // legs still to run, -1 forever
    Loop loop = Loop.Once;
    LeanTweenType ease = LeanTweenType.linear;
    internal Action begin;            // reads the start value when the tween starts (after its delay)
    internal Action<float> apply;     // sets the value for a progress: 0 is the start value, 1 the end value exactly
    internal object updateParam;
    Action onComplete;

    public int uniqueId { get; private set; }

    internal LTDescr() { uniqueId = ++nextId; createdFrame = Time.frameCount; }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    /// <summary>Number of runs; with ping-pong each way counts as one. -1 repeats forever.</summary>
    public LTDescr setLoopCount(int loopCount) { if (loop == Loop.Once) loop = Loop.Clamp; loopsLeft = loopCount == 0 ? 1 : loopCount; return this; }
    public LTDescr setRepeat(int repeat) { return setLoopCount(repeat); }
    /// <summary>Goes to the end value and back; forever unless a loop count is set.</summary>
    public LTDescr setLoopPingPong() { loop = Loop.PingPong; if (loopsLeft == 1) loopsLeft = -1; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// <summary>The object passed as second argument to a value tween's (float, object) callback.</summary>
    public LTDescr setOnUpdateParam(object onUpdateParam) { updateParam = onUpdateParam; return this; }
    /// <summary>true: runs on unscaled time, so it plays while the game is paused.</summary>
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { unscaled = useEstimatedTime; return this; }
    /// <summary>true: duration and delay count frames instead of seconds.</summary>
    public LTDescr setUseFrames(bool useFrames) { frames = useFrames; return this; }
    /// <summary>Stops the tween without calling its completion.</summary>
    public LTDescr cancel() { LeanTween.Stop(this); return this; }

    float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case LeanTweenType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(Mathf.Max(0f, 1f - u * u)); }
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            default: return t;
        }
    }

    /// <summary>Advances one frame; returns true when the tween has finished (end value set).</summary>
    internal bool Step()
    {
        float dt = frames ? 1f : unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
        if (!started) { started = true; if (begin != null) begin(); }
        elapsed += dt;
        while (elapsed >= duration)
        {
            if (loopsLeft > 0 && --loopsLeft == 0) { apply(backwards ? 0f : 1f); return true; }
            elapsed = duration > 0f ? elapsed - duration : 0f;
            if (loop == Loop.PingPong) backwards = !backwards;
            if (duration <= 0f) break;
        }
        float p = duration > 0f ? elapsed / duration : 0f;
        apply(Eased(backwards ? 1f - p : p));
        return false;
    }

    internal void Complete() { if (onComplete != null) onComplete(); }
}

public static class LeanTween
{
    static readonly List<LTDescr> live = new List<LTDescr>();
    static int lastFrame;

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        if (Time.frameCount < lastFrame) live.Clear(); // the engine was reset
        lastFrame = Time.frameCount;
        LTDescr d = new LTDescr { target = target, duration = time, begin = begin, apply = apply };
        live.Add(d);
        Engine.EachFrame -= Tick;
        Engine.EachFrame += Tick;
        return d;
    }

    internal static void Stop(LTDescr d) { d.done = true; live.Remove(d); }

    static void Tick()
    {
        lastFrame = Time.frameCount;
        foreach (LTDescr d in live.ToArray())
        {
            if (d.done) continue;
            if (d.target == null) { Stop(d); continue; } // target destroyed: dropped silently
            if (d.paused || d.createdFrame == Time.frameCount) continue;
            bool finished;
            try { finished = d.Step(); }
            catch (Exception e) { Debug.LogException(e); finished = true; }
            if (!finished) continue;
            Stop(d);
            try { d.Complete(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return t == 1f ? b : t == 0f ? a : Vector3.LerpUnclamped(a, b, t); }
    static float Lerp(float a, float b, float t) { return t == 1f ? b : t == 0f ? a : a + (b - a) * t; }
    static float Turn(float from, float to, float t)
    {
        if (t == 1f) return to;
        float d = ((to - from) % 360f + 540f) % 360f - 180f; // the shorter way round
        return from + d * t;
    }

    // ---- positions
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform; Vector3 from = tr.position;
        return Add(gameObject, time, () => from = tr.position, e => tr.position = Lerp(from, to, e));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform; float from = tr.position.y;
        return Add(gameObject, time, () => from = tr.position.y, e => { Vector3 p = tr.position; p.y = Lerp(from, to, e); tr.position = p; });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform; Vector3 from = tr.localPosition;
        return Add(gameObject, time, () => from = tr.localPosition, e => tr.localPosition = Lerp(from, to, e));
    }

    static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
    static Vector3 With(Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; return v; }

    static LTDescr MoveLocalAxis(GameObject gameObject, int axis, float to, float time)
    {
        Transform tr = gameObject.transform; float from = Get(tr.localPosition, axis);
        return Add(gameObject, time, () => from = Get(tr.localPosition, axis), e => tr.localPosition = With(tr.localPosition, axis, Lerp(from, to, e)));
    }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return MoveLocalAxis(gameObject, 0, to, time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return MoveLocalAxis(gameObject, 1, to, time); }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return MoveLocalAxis(gameObject, 2, to, time); }

    /// <summary>Moves along a smooth curve through path[1] .. path[n-2]; the first and last points only shape the ends.</summary>
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] path, float time)
    {
        Transform tr = gameObject.transform;
        Vector3[] pts = (Vector3[])path.Clone();
        return Add(gameObject, time, null, e => tr.localPosition = Spline(pts, e));
    }

    static Vector3 Spline(Vector3[] p, float t)
    {
        if (p.Length < 4) return p.Length == 0 ? Vector3.zero : t >= 1f ? p[p.Length - 1] : p[0];
        int sections = p.Length - 3;
        if (t >= 1f) return p[p.Length - 2];
        if (t <= 0f) return p[1];
        // Each section of the curve gets an equal share of the time, so the object moves faster
        // where the points lie far apart. For example, five points give two sections, and t = 0.75
        // lands halfway through the second one. LeanTween's LTSpline, by default, keeps a constant
        // speed along the whole curve instead.
        int i = Math.Min((int)(t * sections), sections - 1);
        float u = t * sections - i;
        Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
        return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
    }

    // ---- rotations
    /// <summary>Turns by the given degrees around an axis of the object's own space (more than 360 turns more than once).</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform tr = gameObject.transform; Quaternion from = tr.localRotation;
        return Add(gameObject, time, () => from = tr.localRotation, e => tr.localRotation = from * Quaternion.AngleAxis(add * e, axis));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform; Vector3 from = tr.localEulerAngles;
        return Add(gameObject, time, () => from = tr.localEulerAngles,
            e => tr.localEulerAngles = e == 1f ? to : new Vector3(Turn(from.x, to.x, e), Turn(from.y, to.y, e), Turn(from.z, to.z, e)));
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform; float from = tr.localEulerAngles.y;
        return Add(gameObject, time, () => from = tr.localEulerAngles.y,
            e => { Vector3 r = tr.localEulerAngles; r.y = Turn(from, to, e); tr.localEulerAngles = r; });
    }

    // ---- scale
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform; Vector3 from = tr.localScale;
        return Add(gameObject, time, () => from = tr.localScale, e => tr.localScale = Lerp(from, to, e));
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform; float from = tr.localScale.y;
        return Add(gameObject, time, () => from = tr.localScale.y, e => { Vector3 s = tr.localScale; s.y = Lerp(from, to, e); tr.localScale = s; });
    }

    // ---- values passed to a callback each frame
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, null, e => callOnUpdate(Lerp(from, to, e)));
    }

    public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, null, e => callOnUpdate(Lerp(from, to, e), d.updateParam));
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, null, e => callOnUpdate(Lerp(from, to, e)));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, time, null, e => callOnUpdate(e == 1f ? to : e == 0f ? from : from + (to - from) * e));
    }

    // ---- control
    /// <summary>Stops every tween on the object without calling their completion.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in live.ToArray()) if (ReferenceEquals(d.target, gameObject)) Stop(d);
    }

    /// <summary>Stops the tween with this id if it still runs on the object.</summary>
    public static void cancel(GameObject gameObject, int uniqueId)
    {
        foreach (LTDescr d in live.ToArray()) if (d.uniqueId == uniqueId && ReferenceEquals(d.target, gameObject)) Stop(d);
    }

    public static void pause(GameObject gameObject) { foreach (LTDescr d in live) if (ReferenceEquals(d.target, gameObject)) d.paused = true; }
    public static void resume(GameObject gameObject) { foreach (LTDescr d in live) if (ReferenceEquals(d.target, gameObject)) d.paused = false; }
}
