// Stand-in for the FMOD Studio audio engine (FMOD.Studio event instances and buses): an audio
// device that plays nothing, logs each event played, started, stopped or released with its path, and keeps
// bus mute states and event parameters.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_PARAM
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    /// <summary>One instance of an event; it plays from start until stopped.</summary>
    public class EventInstance
    {
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();
        private PLAYBACK_STATE m_state = PLAYBACK_STATE.STOPPED;
        private int m_timelinePosition;

        internal EventInstance(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public RESULT start()
        {
            m_state = PLAYBACK_STATE.PLAYING;
            m_timelinePosition = 0;
            Engine.Write("FMOD: start " + Path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (m_state != PLAYBACK_STATE.STOPPED)
            {
                Engine.Write("FMOD: stop " + Path);
            }
            m_state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT release()
        {
            Engine.Write("FMOD: release " + Path);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = m_state;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            m_parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterValue(string name, out float value)
        {
            return m_parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_PARAM;
        }

        public RESULT setTimelinePosition(int position)
        {
            m_timelinePosition = position;
            return RESULT.OK;
        }

        public RESULT getTimelinePosition(out int position)
        {
            position = m_timelinePosition;
            return RESULT.OK;
        }
    }

    /// <summary>A mixer bus; its mute state is kept.</summary>
    public class Bus
    {
        private bool m_mute;

        internal Bus(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public RESULT setMute(bool mute)
        {
            m_mute = mute;
            Engine.Write("FMOD: " + Path + (mute ? " muted" : " unmuted"));
            return RESULT.OK;
        }

        public RESULT getMute(out bool mute)
        {
            mute = m_mute;
            return RESULT.OK;
        }
    }
}
