// Stand-in for the LeanTween tween library (the package is not served here): only the calls the game
// makes. A tween moves a float from one value to another over the engine's simulated time; a hidden
// MonoBehaviour steps every running tween in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween, as LeanTween's calls return it.
/// </summary>
public class LTDescr
{
    internal float from;
    internal float to;
    internal float time;
    internal float passed;
    internal Action<float> onUpdate;
    internal Action onComplete;

    /// <summary>
    /// The id that LeanTween.cancel takes.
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
        if (runner == null)
        {
            var holder = new GameObject("~LeanTween");
            DontDestroyOnLoad(holder);
            runner = holder.AddComponent<LeanTween>();
        }
        var d = new LTDescr { id = ++lastId, from = from, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static void cancel(int id)
    {
        tweens.RemoveAll(t => t.id == id);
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

    void Update()
    {
        foreach (var t in tweens.ToArray())
        {
            // cancelled by an earlier tween's callback in this frame
            if (!tweens.Contains(t))
            {
                continue;
            }
            t.passed += Time.deltaTime;
            var done = t.passed >= t.time;
            t.onUpdate(t.from + (t.to - t.from) * (done ? 1f : t.passed / t.time));
            if (done)
            {
                tweens.Remove(t);
                t.onComplete();
            }
        }
    }
}
