// Stand-in for the Unity engine's Animator: holds parameters and the current state; the clip events that the scene table gives are sent as the clips would.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Animator : Behaviour, IFrameTick
    {
        sealed class ClipEvent { public string key, method; public float seconds; public object argument; }

        List<ClipEvent> m_events = new List<ClipEvent>();
        List<ClipEvent> m_pending = new List<ClipEvent>();
        HashSet<string> m_final = new HashSet<string>();
        Dictionary<string, object> m_params = new Dictionary<string, object>();
        string m_state = "";
        float m_stateTime;

        public float speed { get; set; } = 1f;

        /// <summary>
        /// Gives the animator a clip event: when key happens (a trigger set, "Name=true"/"Name=3" for a bool or
        /// int parameter changed to that value, or "" for the default state on enable), the method is sent to
        /// this GameObject after that many seconds of game time. A null method only marks the clip's length.
        /// The state's clip lasts until its last event (1 s without events).
        /// </summary>
        public void AddEvent(string key, float seconds, string method, object argument = null)
            => m_events.Add(new ClipEvent { key = key, seconds = seconds, method = method, argument = argument });

        /// <summary>Makes the state that key enters one that nothing leaves, as a clip with no transition out (a death).</summary>
        public void AddFinalState(string key) { m_final.Add(key); AddEvent(key, 0f, null); }

        public void SetTrigger(string name) => Enter(name);
        public void SetBool(string name, bool value) => SetParameter(name, value, value ? "true" : "false");
        public void SetInteger(string name, int value) => SetParameter(name, value, value.ToString());
        public bool GetBool(string name) => m_params.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => m_params.TryGetValue(name, out object v) && v is int i ? i : 0;
        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = 0f;
            foreach (ClipEvent e in m_events) if (e.key == m_state) length = Mathf.Max(length, e.seconds);
            return new AnimatorStateInfo { normalizedTime = m_stateTime / (length > 0f ? length : 1f) };
        }

        void SetParameter(string name, object value, string text)
        {
            if (m_params.TryGetValue(name, out object old) && old.Equals(value)) return;
            m_params[name] = value;
            Enter(name + "=" + text);
        }

        void Enter(string key)
        {
            if (m_final.Contains(m_state) || !m_events.Exists(e => e.key == key)) return;
            m_state = key;
            m_stateTime = 0f;
            m_pending = m_events.FindAll(e => e.key == key && e.method != null);
        }

        void OnEnable() => Enter("");

        void OnDisable()
        {
            m_state = "";
            m_stateTime = 0f;
            m_pending.Clear();
            m_params.Clear();
        }

        void IFrameTick.Tick()
        {
            float step = Time.deltaTime * speed;
            if (!float.IsFinite(step)) return;
            m_stateTime += step;
            foreach (ClipEvent e in m_pending.ToArray())
            {
                if (e.seconds > m_stateTime || !m_pending.Contains(e)) continue;
                m_pending.Remove(e);
                gameObject.SendMessage(e.method, e.argument);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public bool loop => false;
    }

    /// <summary>Passed to animation event methods; the stand-in sends plain arguments instead.</summary>
    public sealed class AnimationEvent { }
}
