// Stand-in for the LeanTween tweening library's LeanTween, LTDescr and LeanTweenType (not the real
// library): tweens of scale, position, rotation, alpha and plain values that advance with the engine's
// frames (Engine.RunFrame calls LeanTween.Advance with the frame's scaled time), with delay, easing,
// ping-pong/clamp loops and start/complete callbacks. A tween keeps a unique id; descr(id) gives the live
// descriptor until the tween ends; cancel(id, true) fires its completion at once. A tween whose object
// is destroyed stops without completing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeOutCubic,
    easeInOutCubic,
    easeOutQuart,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeInExpo,
    easeOutExpo,
    easeInOutExpo,
    easeInCirc,
    easeOutCirc,
    easeOutBack,
    easeSpring,
    punch
}

public class LTDescr
{
    internal enum Loop
    {
        Once,
        Clamp,
        PingPong
    }

    private static int nextId = 1;

    private readonly int uniqueId;

    /// <summary>Seconds to wait before the tween begins.</summary>
    public float delay;

    /// <summary>Seconds the tween lasts (one leg of a loop).</summary>
    public float time;

    public Action onComplete;

    internal Action onStart;

    internal LeanTweenType ease = LeanTweenType.linear;

    internal GameObject target;

    internal bool hasTarget;

    /// <summary>Captures the start values when the tween begins (after its delay).</summary>
    internal Action begin;

    /// <summary>Applies an eased ratio (0 at the start values, 1 at the end values).</summary>
    internal Action<float> apply;

    internal Loop loop = Loop.Once;

    /// <summary>Legs left to run after the current one; negative means forever.</summary>
    internal int legsLeft;

    /// <summary>A delayed call fires its completion at the end of every loop.</summary>
    internal bool completeEachLoop;

    internal float elapsed;

    internal bool started;

    internal bool reversed;

    internal LTDescr(GameObject target, float time)
    {
        uniqueId = nextId++;
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.time = time;
    }

    public int id
    {
        get { return uniqueId; }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>There and back, forever.</summary>
    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    /// <summary>There and back the given number of times (negative: forever).</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        loop = Loop.PingPong;
        legsLeft = loops < 0 ? -1 : loops * 2 - 1;
        return this;
    }

    /// <summary>From the start again, forever.</summary>
    public LTDescr setLoopClamp()
    {
        loop = Loop.Clamp;
        legsLeft = -1;
        return this;
    }

    /// <summary>Runs the given number of times in all, from the start each time (negative: forever).</summary>
    public LTDescr setRepeat(int repeat)
    {
        loop = Loop.Clamp;
        legsLeft = repeat < 0 ? -1 : Math.Max(0, repeat - 1);
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    // ---- Tweens ----

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Vector(gameObject, time, () => transform.localScale, v => transform.localScale = v, to);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Vector(rectTrans.gameObject, time, () => rectTrans.localScale, v => rectTrans.localScale = v, to);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Vector(gameObject, time, () => transform.position, v => transform.position = v, to);
    }

    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        Transform transform = gameObject.transform;
        return Vector(gameObject, time, () => transform.position, v => transform.position = v, new Vector3(to.x, to.y, transform.position.z));
    }

    /// <summary>Moves a UI element's anchored position.</summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Vector(rectTrans.gameObject, time, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v, to);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Vector(gameObject, time, () => transform.localPosition, v => transform.localPosition = v, to);
    }

    /// <summary>Moves along a Catmull-Rom curve through the points; the first and last are control points only.</summary>
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3[] points = (Vector3[])to.Clone();
        LTDescr tween = new LTDescr(gameObject, time);
        tween.begin = () => { };
        tween.apply = ratio => transform.localPosition = Spline(points, ratio);
        return Add(tween);
    }

    /// <summary>Turns to the given Euler angles (degrees), angle by angle.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Vector(gameObject, time, () => transform.eulerAngles, v => transform.eulerAngles = v, to);
    }

    /// <summary>Fades the alpha of the graphic on the object.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic graphic = rectTrans.GetComponent<Graphic>();
        return Value(rectTrans.gameObject, time, () => graphic == null ? 1f : graphic.color.a, a => SetAlpha(graphic, a), to);
    }

    /// <summary>Fades the alpha of the text on the object.</summary>
    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        return Value(rectTransform.gameObject, time, () => text == null ? 1f : text.color.a, a => SetAlpha(text, a), to);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Value(canvasGroup.gameObject, time, () => canvasGroup.alpha, a => canvasGroup.alpha = a, to);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        tween.begin = () => { };
        tween.apply = ratio => callOnUpdate(from + (to - from) * ratio);
        return Add(tween);
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        tween.begin = () => { };
        tween.apply = ratio => callOnUpdate(from + (to - from) * ratio);
        return Add(tween);
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        tween.begin = () => { };
        tween.apply = ratio => callOnUpdate(from + (to - from) * ratio);
        return Add(tween);
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        tween.begin = () => { };
        tween.apply = ratio => callOnUpdate(new Color(
            from.r + (to.r - from.r) * ratio,
            from.g + (to.g - from.g) * ratio,
            from.b + (to.b - from.b) * ratio,
            from.a + (to.a - from.a) * ratio));
        return Add(tween);
    }

    /// <summary>Calls back after the given seconds (with a loop, every time that passes).</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr tween = new LTDescr(null, delayTime);
        tween.begin = () => { };
        tween.apply = ratio => { };
        tween.onComplete = callback;
        tween.completeEachLoop = true;
        return Add(tween);
    }

    // ---- Control ----

    /// <summary>The live descriptor of a running tween; null once it has ended or been cancelled.</summary>
    public static LTDescr descr(int uniqueId)
    {
        foreach (LTDescr tween in tweens)
        {
            if (tween.id == uniqueId)
            {
                return tween;
            }
        }
        return null;
    }

    public static void cancel(int uniqueId)
    {
        cancel(uniqueId, false);
    }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        LTDescr tween = descr(uniqueId);
        if (tween == null)
        {
            return;
        }
        tweens.Remove(tween);
        if (callOnComplete && tween.onComplete != null)
        {
            tween.onComplete();
        }
    }

    /// <summary>Moves every tween on by the given seconds; called once a frame by the engine.</summary>
    internal static void Advance(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (tween.hasTarget && tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += deltaTime;
            if (tween.elapsed < tween.delay)
            {
                continue;
            }
            if (!tween.started)
            {
                tween.started = true;
                tween.begin();
                if (tween.onStart != null)
                {
                    tween.onStart();
                }
            }
            float running = tween.elapsed - tween.delay;
            float ratio = tween.time <= 0f ? 1f : Math.Min(1f, running / tween.time);
            Apply(tween, ratio);
            if (ratio < 1f)
            {
                continue;
            }
            if (tween.legsLeft != 0)
            {
                if (tween.legsLeft > 0)
                {
                    tween.legsLeft--;
                }
                if (tween.loop == LTDescr.Loop.PingPong)
                {
                    tween.reversed = !tween.reversed;
                }
                tween.elapsed = tween.delay + Math.Max(0f, running - tween.time);
                if (tween.completeEachLoop && tween.onComplete != null)
                {
                    tween.onComplete();
                }
                continue;
            }
            tweens.Remove(tween);
            if (tween.onComplete != null)
            {
                tween.onComplete();
            }
        }
    }

    private static void Apply(LTDescr tween, float ratio)
    {
        float t = tween.reversed ? 1f - ratio : ratio;
        tween.apply(Ease(tween.ease, t));
    }

    // ---- Building ----

    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }

    private static LTDescr Vector(GameObject gameObject, float time, Func<Vector3> current, Action<Vector3> set, Vector3 to)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        Vector3 from = Vector3.zero;
        tween.begin = () => from = current();
        tween.apply = ratio => set(from + (to - from) * ratio);
        return Add(tween);
    }

    private static LTDescr Value(GameObject gameObject, float time, Func<float> current, Action<float> set, float to)
    {
        LTDescr tween = new LTDescr(gameObject, time);
        float from = 0f;
        tween.begin = () => from = current();
        tween.apply = ratio => set(from + (to - from) * ratio);
        return Add(tween);
    }

    private static void SetAlpha(Graphic graphic, float a)
    {
        if (graphic == null)
        {
            return;
        }
        Color c = graphic.color;
        c.a = a;
        graphic.color = c;
    }

    private static Vector3 Spline(Vector3[] points, float ratio)
    {
        int segments = points.Length - 3;
        if (segments < 1)
        {
            return points.Length == 0 ? Vector3.zero : points[points.Length - 1];
        }
        float scaled = Mathf.Clamp01(ratio) * segments;
        int i = Math.Min(segments - 1, (int)Math.Floor(scaled));
        float u = scaled - i;
        Vector3 p0 = points[i];
        Vector3 p1 = points[i + 1];
        Vector3 p2 = points[i + 2];
        Vector3 p3 = points[i + 3];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }

    // ---- Easing: t in [0, 1] to the share of the way covered ----

    private static float Ease(LeanTweenType type, float t)
    {
        const float Pi = (float)Math.PI;
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeOutQuart:
                return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Pi / 2f);
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(t * Pi / 2f);
            case LeanTweenType.easeInOutSine:
                return 0.5f * (1f - (float)Math.Cos(t * Pi));
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return t < 0.5f ? 0.5f * (float)Math.Pow(2.0, 20.0 * t - 10.0) : 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * t + 10.0);
            case LeanTweenType.easeInCirc:
                return 1f - (float)Math.Sqrt(1f - t * t);
            case LeanTweenType.easeOutCirc:
                return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeOutBack:
            {
                const float s = 1.70158f;
                float u = t - 1f;
                return u * u * ((s + 1f) * u + s) + 1f;
            }
            case LeanTweenType.easeSpring:
                // A damped overshoot that settles on 1.
                return ((float)Math.Sin(t * Pi * (0.2f + 2.5f * t * t * t)) * (float)Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case LeanTweenType.punch:
                // Out towards the end value and back, shaking less and less, ending where it began.
                return (float)Math.Sin(t * Pi * 3f) * (1f - t);
            default:
                return t;
        }
    }
}
