// Stand-in for UnityEngine.Animator: nothing is animated; it calls the animation events of the clip a trigger plays
// (the start gives them with AddEvent, as the scene's clips hold them).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private class ClipEvent
        {
            public string Trigger;
            public float Time;
            public string Function;
        }

        private readonly List<ClipEvent> m_events = new List<ClipEvent>();
        private readonly List<KeyValuePair<float, string>> m_pending = new List<KeyValuePair<float, string>>();
        private float m_clipTime;

        /// <summary>
        /// Stand-in API for the start: the clip that <paramref name="trigger"/> plays calls <paramref name="function"/> on the
        /// scripts of this object <paramref name="time"/> seconds in (an animation event).
        /// </summary>
        public void AddEvent(string trigger, float time, string function)
        {
            m_events.Add(new ClipEvent { Trigger = trigger, Time = time, Function = function });
        }

        public void SetTrigger(string name)
        {
            // The new clip replaces the one playing, with the events it hadn't reached yet.
            m_pending.Clear();
            m_clipTime = 0f;
            foreach (ClipEvent e in m_events)
            {
                if (e.Trigger == name)
                {
                    m_pending.Add(new KeyValuePair<float, string>(e.Time, e.Function));
                }
            }
            PlayerLoop.FrameUpdate -= Tick;
            if (m_pending.Count > 0)
            {
                PlayerLoop.FrameUpdate += Tick;
            }
        }

        // The clip plays while the animator is active and enabled, in scaled time.
        private void Tick()
        {
            if (m_destroyed || m_pending.Count == 0)
            {
                m_pending.Clear();
                PlayerLoop.FrameUpdate -= Tick;
                return;
            }
            if (!isActiveAndEnabled)
            {
                return;
            }

            m_clipTime += Time.deltaTime;
            List<KeyValuePair<float, string>> reached = m_pending.FindAll(p => p.Key <= m_clipTime);
            m_pending.RemoveAll(p => p.Key <= m_clipTime);
            foreach (KeyValuePair<float, string> e in reached)
            {
                CallEvent(e.Value);
            }
        }

        private void CallEvent(string function)
        {
            foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod(function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(script, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex);
                }
            }
        }
    }
}
