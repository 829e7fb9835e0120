// Stand-in for iTween (tweening library): MoveTo along a path or to a position, PunchScale and the path helpers, run on game frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class iTween
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInOutSine, easeOutExpo, linear }

    sealed class Run
    {
        public GameObject target;
        public float duration, delay, elapsed;
        public bool unscaled, started, done;
        public int createdFrame;
        public EaseType ease = EaseType.easeOutExpo;
        public Action begin;
        public Action<float> apply;   // eased progress; 1 sets the end value exactly
        public Action complete;
    }

    static readonly List<Run> live = new List<Run>();
    static int lastFrame;

    /// <summary>Builds the options table from name, value pairs (names are not case sensitive).</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length - 1; i += 2) h[args[i] is string ? ((string)args[i]).ToLowerInvariant() : args[i]] = args[i + 1];
        return h;
    }

    static object Opt(Hashtable args, string key) { return args != null && args.Contains(key) ? args[key] : null; }
    static float Num(Hashtable args, string key, float fallback) { object o = Opt(args, key); return o == null ? fallback : Convert.ToSingle(o); }
    static bool Flag(Hashtable args, string key) { object o = Opt(args, key); return o != null && Convert.ToBoolean(o); }

    static Vector3[] Points(object o)
    {
        if (o is Vector3[]) return (Vector3[])((Vector3[])o).Clone();
        if (o is Transform[]) return Array.ConvertAll((Transform[])o, t => t.position);
        if (o is List<Vector3>) return ((List<Vector3>)o).ToArray();
        return null;
    }

    /// <summary>
    /// Moves a GameObject along "path" (Vector3[] or Transform[]; from its current place if that is off the path's start) or to
    /// "position", over "time" seconds (or at "speed" units a second) after "delay", with "easetype"; "islocal" moves
    /// localPosition, "ignoretimescale" runs on unscaled time, "orienttopath" / "looktarget" turn it, and "oncomplete" is sent
    /// with SendMessage to "oncompletetarget" (default: the moved object) with "oncompleteparams".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        Transform tr = target.transform;
        bool local = Flag(args, "islocal");
        Func<Vector3> get = () => local ? tr.localPosition : tr.position;
        Action<Vector3> set = p => { if (local) tr.localPosition = p; else tr.position = p; };
        Vector3[] path = Points(Opt(args, "path"));
        object posOpt = Opt(args, "position");
        Vector3 endPos = posOpt is Transform ? ((Transform)posOpt).position : posOpt is Vector3 ? (Vector3)posOpt : get();
        Vector3[] pts = null;
        Vector3 start = Vector3.zero;

        Run r = NewRun(target, args);
        r.begin = () =>
        {
            start = get();
            if (path != null && path.Length > 0)
            {
                bool onStart = path[0] == start || Opt(args, "movetopath") is bool && !(bool)Opt(args, "movetopath");
                List<Vector3> list = new List<Vector3>(path);
                if (!onStart) list.Insert(0, start);
                pts = list.ToArray();
            }
        };
        float speed = Num(args, "speed", 0f);
        if (speed > 0f)
        {
            float length = 0f;
            if (path != null) for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1], path[i]);
            else length = Vector3.Distance(get(), endPos);
            r.duration = length / speed;
        }
        bool orient = Flag(args, "orienttopath");
        object look = Opt(args, "looktarget");
        r.apply = e =>
        {
            Vector3 p = pts != null ? (e == 1f ? pts[pts.Length - 1] : PointOnPath(pts, e)) : (e == 1f ? endPos : Vector3.LerpUnclamped(start, endPos, e));
            Vector3 before = tr.position;
            set(p);
            if (look is Transform) tr.LookAt((Transform)look);
            else if (look is Vector3) tr.LookAt((Vector3)look);
            else if (orient && tr.position != before) tr.LookAt(tr.position + (tr.position - before));
        };
        string onComplete = Opt(args, "oncomplete") as string;
        if (onComplete != null)
        {
            GameObject receiver = Opt(args, "oncompletetarget") as GameObject ?? target;
            object param = Opt(args, "oncompleteparams");
            r.complete = () => { if (receiver != null) receiver.SendMessage(onComplete, param, SendMessageOptions.DontRequireReceiver); };
        }
    }

    /// <summary>Shakes the scale toward start + amount and back, the swings dying out over time seconds; it ends at the start scale.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        if (target == null) return;
        Transform tr = target.transform;
        Vector3 from = tr.localScale;
        Run r = NewRun(target, null);
        r.duration = time;
        r.ease = EaseType.linear;
        r.begin = () => from = tr.localScale;
        r.apply = e =>
        {
            float s = Mathf.Sin(e * Mathf.PI * 6f) * (1f - e);
            tr.localScale = e >= 1f ? from : from + amount * (s < 0f ? s * 0.5f : s); // swings back less than out
        };
    }

    /// <summary>Places the transform at the given fraction (0 to 1) of the smooth path through the points.</summary>
    public static void PutOnPath(Transform target, Vector3[] path, float percent) { target.position = PointOnPath(path, percent); }

    /// <summary>The point at the given fraction of a smooth curve (Catmull-Rom) through all the points, one equal share per section.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int n = path.Length;
        if (n == 0) return Vector3.zero;
        if (n == 1) return path[0];
        Vector3[] p = new Vector3[n + 2];
        Array.Copy(path, 0, p, 1, n);
        p[0] = path[0] + (path[0] - path[1]);
        p[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
        int sections = n - 1;
        int i = Math.Max(0, Math.Min((int)Math.Floor(percent * sections), sections - 1));
        float u = percent * sections - i;
        Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
        return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
    }

    static Run NewRun(GameObject target, Hashtable args)
    {
        if (Time.frameCount < lastFrame) live.Clear(); // the engine was reset
        lastFrame = Time.frameCount;
        Run r = new Run { target = target, createdFrame = Time.frameCount };
        r.duration = Num(args, "time", 1f);
        r.delay = Num(args, "delay", 0f);
        r.unscaled = Flag(args, "ignoretimescale");
        object e = Opt(args, "easetype");
        if (e is EaseType) r.ease = (EaseType)e;
        else if (e is string) Enum.TryParse((string)e, true, out r.ease);
        live.Add(r);
        Engine.EachFrame -= Tick;
        Engine.EachFrame += Tick;
        return r;
    }

    static float Eased(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(Mathf.PI * t);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default: return t;
        }
    }

    static void Tick()
    {
        lastFrame = Time.frameCount;
        foreach (Run r in live.ToArray())
        {
            if (r.done) continue;
            if (r.target == null) { r.done = true; live.Remove(r); continue; } // target destroyed: dropped silently
            if (r.createdFrame == Time.frameCount || !r.target.activeInHierarchy) continue; // runs like a component: not while inactive
            float dt = r.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (r.delay > 0f) { r.delay -= dt; if (r.delay > 0f) continue; dt = -r.delay; r.delay = 0f; }
            try
            {
                if (!r.started) { r.started = true; r.begin(); }
                r.elapsed += dt;
                if (r.elapsed < r.duration) { r.apply(Eased(r.ease, r.elapsed / r.duration)); continue; }
                r.done = true; live.Remove(r);
                r.apply(1f);
                if (r.complete != null) r.complete();
            }
            catch (Exception e) { Debug.LogException(e); r.done = true; live.Remove(r); }
        }
    }
}
