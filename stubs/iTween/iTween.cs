// Stand-in for the iTween tweening plug-in: a small working replacement written from the
// game's calls. Tweens run each frame on scaled time and really move, scale, rotate, fade or
// count with the ease named, then call back by name (through the engine's messages) or through
// the Action handed in. Keys are case blind.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    /// <summary>
    /// Only eight eases are defined here, where iTween also has others such as easeInQuad, spring
    /// and punch. A string naming one of those makes Enum.Parse in Add throw.
    /// </summary>
    public enum EaseType
    {
        linear, easeOutQuad, easeInOutQuad, easeOutCubic, easeInOutCubic, easeInOutSine, easeOutExpo, easeOutElastic
    }

    enum Kind { Move, Scale, Rotate, Fade, Shake, Value }

    class Tween
    {
        public GameObject target;
        public Kind kind;
        public Hashtable args;
        public float delay, time, elapsed;
        public EaseType ease;
        public bool started, local;
        public Vector3 from, to;
        public bool isInt;
    }

    static readonly List<Tween> tweens = new List<Tween>();
    static bool hooked;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Add(target, Kind.Move, args);
    public static void MoveBy(GameObject target, Hashtable args) { args["__by"] = true; Add(target, Kind.Move, args); }
    public static void ScaleTo(GameObject target, Hashtable args) => Add(target, Kind.Scale, args);
    public static void RotateTo(GameObject target, Hashtable args) => Add(target, Kind.Rotate, args);
    public static void FadeTo(GameObject target, Hashtable args) => Add(target, Kind.Fade, args);
    public static void ShakePosition(GameObject target, Hashtable args) => Add(target, Kind.Shake, args);
    public static void ValueTo(GameObject target, Hashtable args) => Add(target, Kind.Value, args);
    public static void Stop(GameObject target) => tweens.RemoveAll(t => t.target == (object)target);

    static float Num(object v) => Convert.ToSingle(v);

    static void Add(GameObject target, Kind kind, Hashtable raw)
    {
        var args = new Hashtable();
        foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        if (!hooked) { hooked = true; Engine.FrameHooks += Step; }
        var ease = args["easetype"];
        // Only time, delay, islocal and easetype are read here. The looptype, speed and
        // ignoretimescale keys that iTween takes are ignored, so each tween runs once over its
        // time on scaled Time.deltaTime.
        tweens.Add(new Tween
        {
            target = target, kind = kind, args = args,
            time = args.ContainsKey("time") ? Num(args["time"]) : 1f,
            delay = args.ContainsKey("delay") ? Num(args["delay"]) : 0f,
            local = args["islocal"] is bool b && b,
            ease = ease is EaseType et ? et : ease is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.easeOutExpo,
        });
    }

    static void Step()
    {
        foreach (var t in tweens.ToList())
        {
            if (!tweens.Contains(t)) continue;
            if (!t.target) { tweens.Remove(t); continue; }
            if (!t.target.activeInHierarchy) continue;
            if (t.delay > 0) { t.delay -= Time.deltaTime; continue; }
            if (!t.started)
            {
                // A new tween replaces the running one of its kind when it starts, after its delay.
                if (t.kind != Kind.Value && t.kind != Kind.Shake) tweens.RemoveAll(o => o.target == (object)t.target && o.kind == t.kind && o.started);
                t.started = true; Begin(t);
            }
            t.elapsed += Time.deltaTime;
            float p = t.time <= 0 ? 1 : Math.Min(1, t.elapsed / t.time);
            Apply(t, Ease(t.ease, p), p);
            if (p >= 1)
            {
                tweens.Remove(t);
                if (t.args["oncomplete"] is string name)
                {
                    var to = t.args["oncompletetarget"] as GameObject ?? t.target;
                    if (to) Engine.SendMessage(to, name, t.args["oncompleteparams"], false);
                }
            }
        }
    }

    // The start values are taken when the tween starts, after its delay.
    static void Begin(Tween t)
    {
        var tr = t.target.transform;
        var a = t.args;
        switch (t.kind)
        {
            case Kind.Move:
            case Kind.Shake:
                t.from = t.local ? tr.localPosition : tr.position;
                t.to = a["position"] is Vector3 pv ? pv : t.from;
                if (a.ContainsKey("__by"))
                    t.to = t.from + new Vector3(Get(a, "x", 0), Get(a, "y", 0), Get(a, "z", 0));
                else if (t.kind == Kind.Move)
                    t.to = new Vector3(Get(a, "x", t.to.x), Get(a, "y", t.to.y), Get(a, "z", t.to.z));
                break;
            case Kind.Scale:
                t.from = tr.localScale;
                t.to = a["scale"] is Vector3 sv ? sv : t.from;
                t.to = new Vector3(Get(a, "x", t.to.x), Get(a, "y", t.to.y), Get(a, "z", t.to.z));
                break;
            case Kind.Rotate:
                t.from = tr.eulerAngles;
                // RotateTo reads only the x, y and z keys here, and a rotation key, which iTween
                // also accepts, is ignored.
                t.to = new Vector3(Get(a, "x", t.from.x), Get(a, "y", t.from.y), Get(a, "z", t.from.z));
                break;
            case Kind.Fade:
                t.from = new Vector3(Alphas(t.target).Select(x => x.get()).DefaultIfEmpty(1).First(), 0, 0);
                t.to = new Vector3(Get(a, "alpha", 0), 0, 0);
                break;
            case Kind.Value:
                if (a["from"] is Vector3 fv) { t.from = fv; t.to = (Vector3)a["to"]; }
                else
                {
                    t.isInt = a["from"] is int && a["to"] is int;
                    t.from = new Vector3(Num(a["from"]), 0, 0);
                    t.to = new Vector3(Num(a["to"]), 0, 0);
                }
                break;
        }
    }

    static float Get(Hashtable a, string key, float fallback) => a.ContainsKey(key) ? Num(a[key]) : fallback;

    static void Apply(Tween t, float e, float p)
    {
        var tr = t.target.transform;
        var v = t.from + (t.to - t.from) * e;
        switch (t.kind)
        {
            case Kind.Move:
                if (t.local) tr.localPosition = v; else tr.position = v;
                break;
            case Kind.Shake:
                // Only the amount key sets the shake here, where iTween also takes it from x, y
                // and z keys.
                var amount = t.args["amount"] is Vector3 am ? am : Vector3.zero;
                float left = 1 - p;
                var offset = p >= 1 ? Vector3.zero : new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * amount.x * left, UnityEngine.Random.Range(-1f, 1f) * amount.y * left,
                    UnityEngine.Random.Range(-1f, 1f) * amount.z * left);
                if (t.local) tr.localPosition = t.from + offset; else tr.position = t.from + offset;
                break;
            case Kind.Scale:
                tr.localScale = v;
                break;
            case Kind.Rotate:
                tr.rotation = Quaternion.Euler(v);
                break;
            case Kind.Fade:
                foreach (var x in Alphas(t.target)) x.set(v.x);
                break;
            case Kind.Value:
                var update = t.args["onupdate"];
                if (t.args["from"] is Vector3)
                {
                    if (update is Action<Vector3> av) av(v);
                    else if (update is string n) Send(t, n, v);
                }
                else
                {
                    object value = t.isInt ? (object)(int)Math.Round(v.x) : v.x;
                    if (update is Action<float> af) af(v.x);
                    else if (update is string n) Send(t, n, value);
                }
                break;
        }
    }

    static void Send(Tween t, string method, object value)
    {
        var to = t.args["onupdatetarget"] as GameObject ?? t.target;
        if (to) Engine.SendMessage(to, method, value, false);
    }

    // Alpha of renderers' materials (sprites' too, as iTween fades them) of the object and its children.
    static IEnumerable<(Func<float> get, Action<float> set)> Alphas(GameObject go)
    {
        foreach (var r in go.GetComponentsInChildren<Renderer>(true))
            yield return (() => r.material.color.a, a => r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, a));
    }

    static float Ease(EaseType type, float p)
    {
        switch (type)
        {
            case EaseType.easeOutQuad: return 1 - (1 - p) * (1 - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
            case EaseType.easeOutCubic: return 1 - (1 - p) * (1 - p) * (1 - p);
            case EaseType.easeInOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - 4 * (1 - p) * (1 - p) * (1 - p);
            case EaseType.easeInOutSine: return (1 - (float)Math.Cos(p * Math.PI)) / 2;
            case EaseType.easeOutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
            case EaseType.easeOutElastic:
                return p <= 0 || p >= 1 ? p : (float)(Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * 2 * Math.PI / 3) + 1);
            default: return p;
        }
    }
}
