// Stand-in for LeanTween (LeanTween, LTDescr): tweens run over the frame loop (PlayerLoop.FrameUpdate, after Update),
// reach their end values after their time and then call their callbacks. A tween on a GameObject that has been destroyed
// stops without calling back. As LeanTween does in Unity, the tweens belong to a hidden "~LeanTween" GameObject, made with the first
// tween and kept across scene loads: when it is destroyed (LeanTween.reset, PlayerLoop.Reset) its tweens stop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    #region Runner
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    private static GameObject s_runner;

    static LeanTween()
    {
        PlayerLoop.FrameUpdate += Update;
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (!s_runner)
        {
            s_tweens.Clear(); // those of a destroyed runner
            s_runner = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(s_runner);
        }
        s_tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        if (!s_runner)
        {
            s_tweens.Clear();
            return;
        }
        float deltaTime = Time.deltaTime;
        foreach (LTDescr tween in s_tweens.ToArray())
        {
            if (!s_tweens.Contains(tween))
            {
                continue; // cancelled by a callback earlier in this frame
            }
            if (tween.TargetDestroyed)
            {
                s_tweens.Remove(tween);
                continue;
            }
            if (tween.Advance(deltaTime))
            {
                s_tweens.Remove(tween);
                tween.Complete();
            }
        }
    }
    #endregion

    #region Tweens
    public static LTDescr value(float from, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Value, null, time) { FromValue = from, ToValue = to });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, time) { ToVector = to });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalY, gameObject, time) { ToValue = to });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, time) { ToVector = to });
    }

    /// <summary>Fades the alpha of the object's SpriteRenderer colour.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Alpha, gameObject, time) { ToValue = to });
    }

    /// <summary>Calls back once <paramref name="delayTime"/> seconds have passed.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(LTDescr.Kind.Call, null, delayTime)).setOnComplete(callback);
    }
    #endregion

    #region Control
    /// <summary>Stops the tweens on that object, without calling back.</summary>
    public static void cancel(GameObject gameObject)
    {
        s_tweens.RemoveAll(tween => ReferenceEquals(tween.Target, gameObject));
    }

    public static void cancelAll()
    {
        s_tweens.Clear();
    }

    /// <summary>Drops every tween and the runner; the next tween starts afresh.</summary>
    public static void reset()
    {
        s_tweens.Clear();
        if (s_runner)
        {
            UnityEngine.Object.Destroy(s_runner);
        }
        s_runner = null;
    }

    public static bool isTweening(GameObject gameObject)
    {
        return s_tweens.Exists(tween => ReferenceEquals(tween.Target, gameObject));
    }
    #endregion
}

/// <summary>One tween: what it changes, from where to where, over how long, and its callbacks.</summary>
public class LTDescr
{
    internal enum Kind { Value, Move, MoveLocalY, Scale, Alpha, Call }

    private readonly Kind m_kind;
    private readonly float m_time;
    private float m_delay;
    private float m_passed;
    private bool m_started;
    private bool m_loopPingPong;
    private Func<float, float> m_ease = Linear;
    private Action<float> m_onUpdate;
    private Action m_onComplete;
    private Vector3 m_fromVector;
    private SpriteRenderer m_fadedRenderer;

    internal float FromValue;
    internal float ToValue;
    internal Vector3 ToVector;

    internal LTDescr(Kind kind, GameObject target, float time)
    {
        m_kind = kind;
        Target = target;
        m_time = time;
    }

    internal GameObject Target { get; }

    internal bool TargetDestroyed
    {
        get { return !ReferenceEquals(Target, null) && !Target; }
    }

    #region Settings
    public LTDescr setDelay(float delay)
    {
        m_delay = delay;
        return this;
    }

    /// <summary>Goes to the end and back again, for ever (until cancelled); it never completes.</summary>
    public LTDescr setLoopPingPong()
    {
        m_loopPingPong = true;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    public LTDescr setEaseLinear()
    {
        m_ease = Linear;
        return this;
    }

    public LTDescr setEaseOutQuad()
    {
        m_ease = t => 1f - (1f - t) * (1f - t);
        return this;
    }

    public LTDescr setEaseInOutQuad()
    {
        m_ease = t => t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
        return this;
    }

    /// <summary>Overshoots and settles on the end value (period 0.3 of the time).</summary>
    public LTDescr setEaseOutElastic()
    {
        m_ease = t =>
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            const float period = 0.3f;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
        };
        return this;
    }

    private static float Linear(float t)
    {
        return t;
    }
    #endregion

    #region Running
    /// <summary>Moves the tween on by a frame; true once it has reached its end.</summary>
    internal bool Advance(float deltaTime)
    {
        if (m_delay > 0f)
        {
            m_delay -= deltaTime;
            if (m_delay > 0f)
            {
                return false;
            }
            deltaTime = -m_delay;
            m_delay = 0f;
        }
        if (!m_started)
        {
            m_started = true;
            Begin();
        }
        m_passed += deltaTime;

        float ratio = m_time > 0f ? m_passed / m_time : 1f;
        if (m_loopPingPong && m_time > 0f)
        {
            int leg = (int)Math.Floor(ratio);
            float along = ratio - leg;
            Apply(m_ease(leg % 2 == 0 ? along : 1f - along));
            return false;
        }
        if (ratio >= 1f)
        {
            Apply(1f);
            return true;
        }
        Apply(m_ease(ratio));
        return false;
    }

    internal void Complete()
    {
        if (m_onComplete != null)
        {
            m_onComplete();
        }
    }

    /// <summary>Takes the start values from the object when the tween starts (after its delay).</summary>
    private void Begin()
    {
        switch (m_kind)
        {
            case Kind.Move:
                m_fromVector = Target.transform.position;
                break;
            case Kind.MoveLocalY:
                FromValue = Target.transform.localPosition.y;
                break;
            case Kind.Scale:
                m_fromVector = Target.transform.localScale;
                break;
            case Kind.Alpha:
                m_fadedRenderer = Target.GetComponent<SpriteRenderer>();
                FromValue = m_fadedRenderer != null ? m_fadedRenderer.color.a : ToValue;
                break;
        }
    }

    private void Apply(float eased)
    {
        float value = FromValue + (ToValue - FromValue) * eased;
        switch (m_kind)
        {
            case Kind.Value:
                if (m_onUpdate != null)
                {
                    m_onUpdate(value);
                }
                break;
            case Kind.Move:
                Target.transform.position = Between(m_fromVector, ToVector, eased);
                break;
            case Kind.MoveLocalY:
                Vector3 local = Target.transform.localPosition;
                Target.transform.localPosition = new Vector3(local.x, value, local.z);
                break;
            case Kind.Scale:
                Target.transform.localScale = Between(m_fromVector, ToVector, eased);
                break;
            case Kind.Alpha:
                if (m_fadedRenderer != null)
                {
                    Color color = m_fadedRenderer.color;
                    m_fadedRenderer.color = new Color(color.r, color.g, color.b, value);
                }
                break;
        }
    }

    private static Vector3 Between(Vector3 from, Vector3 to, float eased)
    {
        return new Vector3(from.x + (to.x - from.x) * eased, from.y + (to.y - from.y) * eased, from.z + (to.z - from.z) * eased);
    }
    #endregion
}
