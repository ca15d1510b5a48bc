// Stand-in for the LeanTween tween library (the package is not served here): only the calls the game
// makes. A tween moves a float from one value to another over the engine's simulated time; a hidden
// MonoBehaviour steps every running tween in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Easing curves of a tween.
/// </summary>
public enum LeanTweenType
{
    notUsed,
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
}

/// <summary>
/// One running tween, as LeanTween's calls return it.
/// </summary>
public class LTDescr
{
    internal float from;
    internal float to;
    internal float time;
    internal float passed;
    internal float delay;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal GameObject target;
    internal Action<float> onUpdate;
    internal Action onComplete;

    /// <summary>
    /// The id that LeanTween.cancel and LeanTween.descr take.
    /// </summary>
    public int id { get; internal set; }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    internal float Value(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: t = t * t; break;
            case LeanTweenType.easeOutQuad: t = t * (2f - t); break;
            case LeanTweenType.easeInOutQuad: t = t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t; break;
        }
        return from + (to - from) * t;
    }
}

/// <summary>
/// The tween library's entry points, and the hidden component that runs the tweens each frame.
/// </summary>
public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;
    static LeanTween runner;

    /// <summary>
    /// Tweens a value from from to to over time seconds; setOnUpdate receives it each frame.
    /// </summary>
    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, from, to, time);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, from, to, time);
    }

    /// <summary>
    /// Tweens the alpha of the UI graphic (Image, Text) on the object.
    /// </summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        var graphic = rectTransform.GetComponent<Graphic>();
        var descr = Add(rectTransform.gameObject, graphic.color.a, to, time);
        descr.onUpdate = a => { var c = graphic.color; c.a = a; graphic.color = c; };
        return descr;
    }

    /// <summary>
    /// Tweens the alpha of a canvas group.
    /// </summary>
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        var descr = Add(canvasGroup.gameObject, canvasGroup.alpha, to, time);
        descr.onUpdate = a => canvasGroup.alpha = a;
        return descr;
    }

    public static LTDescr descr(int id)
    {
        return tweens.Find(t => t.id == id);
    }

    public static bool isTweening(int id)
    {
        return descr(id) != null;
    }

    public static void cancel(int id)
    {
        tweens.RemoveAll(t => t.id == id);
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => t.target == gameObject);
    }

    public static void cancelAll()
    {
        tweens.Clear();
    }

    /// <summary>
    /// Drops every tween and the runner.
    /// </summary>
    public static void reset()
    {
        tweens.Clear();
        if (runner != null)
        {
            Destroy(runner.gameObject);
        }
        runner = null;
    }

    static LTDescr Add(GameObject target, float from, float to, float time)
    {
        if (runner == null)
        {
            var holder = new GameObject("~LeanTween");
            DontDestroyOnLoad(holder);
            runner = holder.AddComponent<LeanTween>();
        }
        var d = new LTDescr { id = ++lastId, target = target, from = from, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (var t in tweens.ToArray())
        {
            // cancelled by an earlier tween's callback in this frame
            if (!tweens.Contains(t))
            {
                continue;
            }
            if (t.target is object && t.target == null)
            {
                tweens.Remove(t);
                continue;
            }
            if (t.delay > 0f)
            {
                t.delay -= Time.deltaTime;
                continue;
            }
            t.passed += Time.deltaTime;
            var done = t.passed >= t.time;
            if (t.onUpdate != null)
            {
                t.onUpdate(t.Value(done ? 1f : t.passed / t.time));
            }
            if (done)
            {
                tweens.Remove(t);
                if (t.onComplete != null)
                {
                    t.onComplete();
                }
            }
        }
    }
}
