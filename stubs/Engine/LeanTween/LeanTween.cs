// Stand-in for LeanTween (global class): linear tweens of a GameObject's position and scale that run
// over game time, stepped each frame by the LeanTween component on the kept GameObject "~LeanTween".
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static LeanTween instance;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, to, time, t => t.position, (t, v) => t.position = v);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, new Vector3(0, to, 0), time, t => t.localPosition,
            (t, v) => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, to, time, t => t.localScale, (t, v) => t.localScale = v);
    }

    static LTDescr Add(GameObject gameObject, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        if (instance == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<LeanTween>();
        }
        var d = new LTDescr { trans = gameObject.transform, to = to, time = time, get = get, set = set };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.trans == null)
            {
                tweens.Remove(d);
                continue;
            }
            if (!d.started)
            {
                d.started = true;
                d.from = d.get(d.trans);
            }
            d.passed += Time.deltaTime;
            float ratio = d.time <= 0 ? 1f : Mathf.Clamp01(d.passed / d.time);
            d.set(d.trans, d.from + (d.to - d.from) * ratio);
            if (ratio >= 1f)
            {
                tweens.Remove(d);
            }
        }
    }

    internal static void ResetAll()
    {
        instance = null;
        tweens.Clear();
    }
}

/// <summary>One running tween of LeanTween.</summary>
public class LTDescr
{
    /// <summary>
    /// Unlike LeanTween's, this LTDescr has no chained setters such as setEase, setDelay or
    /// setOnComplete, so a tween here cannot be eased, delayed or followed by a callback.
    /// </summary>
    internal Transform trans;
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float passed;
    internal bool started;
    internal Func<Transform, Vector3> get;
    internal Action<Transform, Vector3> set;
}
