// Stand-in for LeanTween (the tween library): the LeanTween statics, LTDescr's setters and LeanTweenType that the game calls.
// Tweens run for real: a runner object (made on demand, kept across scenes) moves each one every frame by
// Time.deltaTime along its ease, sets the value, and at the end sets the final value and calls its onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeOutQuart, easeInQuart, easeInExpo, easeOutExpo, easeInOutExpo, easeSpring }

public class LTDescr
{
    static int lastId;
    public readonly int uniqueId = ++lastId;

    internal GameObject target;
    internal bool hasTarget, isCall, paused, started, done, manualTime;
    internal float time, passed, delay;
    internal int runs = 1;                 // runs left; below zero, forever
    internal Vector4 from, to;
    internal Func<Vector4> current;        // for tweens of a present value: read when the tween starts
    internal Action<Vector4> apply, onValue;
    internal Action<float, float> onRatio;
    internal Action onComplete;
    LeanTweenType ease = LeanTweenType.linear;
    AnimationCurve curve;

    public LTDescr setOnUpdate(Action<float> f) { onValue = v => f(v.x); return this; }
    public LTDescr setOnUpdate(Action<float, object> f, object param = null) { onValue = v => f(v.x, param); return this; }
    public LTDescr setOnUpdate(Action<Vector2> f) { onValue = v => f(new Vector2(v.x, v.y)); return this; }
    public LTDescr setOnUpdate(Action<Vector3> f) { onValue = v => f(new Vector3(v.x, v.y, v.z)); return this; }
    public LTDescr setOnUpdate(Action<Vector3> f, object param) { onValue = v => f(new Vector3(v.x, v.y, v.z)); return this; }
    public LTDescr setOnUpdate(Action<Vector3, object> f, object param = null) { onValue = v => f(new Vector3(v.x, v.y, v.z), param); return this; }
    public LTDescr setOnUpdate(Action<Color> f) { onValue = v => f(new Color(v.x, v.y, v.z, v.w)); return this; }
    public LTDescr setOnUpdateRatio(Action<float, float> f) { onRatio = f; return this; }
    public LTDescr setOnComplete(Action f) { onComplete = f; return this; }
    public LTDescr setEase(LeanTweenType e) { ease = e; curve = null; return this; }
    public LTDescr setEase(AnimationCurve c) { curve = c; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setRepeat(int n) { runs = n; return this; }
    public LTDescr setUseManualTime(bool on) { manualTime = on; return this; }

    internal void Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (current != null) from = current();
        }
        passed += dt;
        float r = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float e = curve != null ? curve.Evaluate(r) : Ease(ease, r);
        Vector4 v = r >= 1f ? to : new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e);
        apply?.Invoke(v);
        onValue?.Invoke(v);
        onRatio?.Invoke(v.x, r);
        if (r < 1f) return;
        if (runs != 1)
        {
            // a repeat starts again from the start value; a delayed call fires on every run
            if (runs > 1) runs--;
            passed = 0f;
            if (isCall) onComplete?.Invoke();
            return;
        }
        done = true;
        onComplete?.Invoke();
    }

    static float Ease(LeanTweenType e, float r)
    {
        switch (e)
        {
            case LeanTweenType.easeInQuart: return r * r * r * r;
            case LeanTweenType.easeOutQuart: { float s = 1f - r; return 1f - s * s * s * s; }
            case LeanTweenType.easeInExpo: return r <= 0f ? 0f : MathF.Pow(2f, 10f * (r - 1f));
            case LeanTweenType.easeOutExpo: return r >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * r);
            case LeanTweenType.easeInOutExpo:
                if (r <= 0f || r >= 1f) return r <= 0f ? 0f : 1f;
                return r < 0.5f ? MathF.Pow(2f, 20f * r - 10f) / 2f : (2f - MathF.Pow(2f, 10f - 20f * r)) / 2f;
            case LeanTweenType.easeSpring: // overshoots, then settles on 1
                return (Mathf.Sin(r * Mathf.PI * (0.2f + 2.5f * r * r * r)) * MathF.Pow(1f - r, 2.2f) + r) * (1f + 1.2f * (1f - r));
            default: return r;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// Frame time of the tweens set to manual time; their owner sets it each frame.
    public static float dtManual;

    void Update()
    {
        Exception first = null;
        foreach (var t in tweens.ToArray())
        {
            if (t.done || t.paused) continue;
            if (t.hasTarget && t.target == null) { t.done = true; continue; } // its object was destroyed
            // Unlike LeanTween, whose update loop lets an exception end the frame's pass, an
            // exception from one tween here ends only that tween: the others still step this
            // frame, finished tweens are removed, and only then is the first exception caught
            // rethrown.
            try { t.Step(t.manualTime ? dtManual : Time.deltaTime); }
            catch (Exception e) { t.done = true; first ??= e; }
        }
        tweens.RemoveAll(t => t.done);
        if (first != null) throw first;
    }

    static LTDescr Add(GameObject go, float time, Func<Vector4> current, Vector4 to, Action<Vector4> apply)
    {
        if (runner == null)
        {
            tweens.Clear(); // a fresh engine: the old runner and its tweens are gone
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = go, hasTarget = go is object, time = time, current = current, to = to, apply = apply };
        tweens.Add(d);
        return d;
    }
    static LTDescr Value(GameObject go, Vector4 from, Vector4 to, float time)
    {
        var d = Add(go, time, null, to, null);
        d.from = from;
        return d;
    }
    static Vector4 V(float x) => new Vector4(x, 0f, 0f, 0f);
    static Vector4 V(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);

    public static LTDescr value(GameObject go, float from, float to, float time) => Value(go, V(from), V(to), time);
    public static LTDescr value(GameObject go, Vector2 from, Vector2 to, float time) => Value(go, new Vector4(from.x, from.y, 0f, 0f), new Vector4(to.x, to.y, 0f, 0f), time);
    public static LTDescr value(GameObject go, Vector3 from, Vector3 to, float time) => Value(go, V(from), V(to), time);
    public static LTDescr value(GameObject go, Color from, Color to, float time) => Value(go, new Vector4(from.r, from.g, from.b, from.a), new Vector4(to.r, to.g, to.b, to.a), time);
    public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time) => value(go, from, to, time).setOnUpdate(onUpdate);

    public static LTDescr move(GameObject go, Vector3 to, float time) =>
        Add(go, time, () => V(go.transform.position), V(to), v => go.transform.position = new Vector3(v.x, v.y, v.z));
    public static LTDescr moveX(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.position.x), V(to), v => { var p = go.transform.position; p.x = v.x; go.transform.position = p; });
    public static LTDescr moveY(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.position.y), V(to), v => { var p = go.transform.position; p.y = v.x; go.transform.position = p; });
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) =>
        Add(go, time, () => V(go.transform.localPosition), V(to), v => go.transform.localPosition = new Vector3(v.x, v.y, v.z));
    public static LTDescr moveLocalX(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.localPosition.x), V(to), v => { var p = go.transform.localPosition; p.x = v.x; go.transform.localPosition = p; });
    public static LTDescr moveLocalY(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.localPosition.y), V(to), v => { var p = go.transform.localPosition; p.y = v.x; go.transform.localPosition = p; });
    public static LTDescr scale(GameObject go, Vector3 to, float time) =>
        Add(go, time, () => V(go.transform.localScale), V(to), v => go.transform.localScale = new Vector3(v.x, v.y, v.z));
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => scale(rt.gameObject, to, time);
    public static LTDescr rotateY(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.localEulerAngles.y), V(to), v => { var e = go.transform.localEulerAngles; e.y = v.x; go.transform.localEulerAngles = e; });
    public static LTDescr rotateZ(GameObject go, float to, float time) =>
        Add(go, time, () => V(go.transform.localEulerAngles.z), V(to), v => { var e = go.transform.localEulerAngles; e.z = v.x; go.transform.localEulerAngles = e; });
    /// The alpha of the UI graphic (Image, Text) on the object.
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        var g = rt.GetComponent<Graphic>();
        return Add(rt.gameObject, time, () => V(g != null ? g.color.a : 0f), V(to), v => { if (g != null) { var c = g.color; c.a = v.x; g.color = c; } });
    }

    public static LTDescr delayedCall(float delay, Action callback) => delayedCall(null, delay, callback);
    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        var d = Add(go, delay, null, default(Vector4), null);
        d.isCall = true;
        d.onComplete = callback;
        return d;
    }

    static IEnumerable<LTDescr> On(GameObject go)
    {
        foreach (var t in tweens) if (!t.done && t.hasTarget && ReferenceEquals(t.target, go)) yield return t;
    }
    public static bool isTweening(GameObject go) { foreach (var t in On(go)) return true; return false; }
    /// Ends the object's tweens without calling their onComplete.
    public static void cancel(GameObject go) { foreach (var t in On(go)) t.done = true; }
    public static void cancel(GameObject go, int uniqueId) { foreach (var t in On(go)) if (t.uniqueId == uniqueId) t.done = true; }
    public static void pause(GameObject go) { foreach (var t in On(go)) t.paused = true; }
    public static void resume(GameObject go) { foreach (var t in On(go)) t.paused = false; }
}

public static class LeanTweenExt
{
    public static void LeanCancel(this GameObject go) => LeanTween.cancel(go);
}
