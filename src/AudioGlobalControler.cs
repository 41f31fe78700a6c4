/*
 * Holds the current FMOD music and ambiance instances across scenes and swaps them on request. The
 * play calls do nothing when the same event is already set; otherwise they fade the old instance
 * out and start the new one. StopMusic saves both names and then clears them. RestartMusic can
 * then replay the saved names, because the cleared names no longer match.
 */
using UnityEngine;

public class AudioGlobalControler : MonoBehaviour
{
    private FMOD.Studio.EventInstance m_curentMusic;
    private FMOD.Studio.EventInstance m_curenAmbiance;

    private string m_musicName;
    private string m_ambiance;

    private string m_previousMusicName;
    private string m_previousAambiance;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void PlayMusic(string Music, int timeCode = 0)
    {
        if (m_curentMusic != null)
        {
            if (string.Compare(m_musicName, Music) == 0)
                return;
            
            m_curentMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        // The name is stored before the instance is created, so a later call with the same path
        // returns early.
        m_musicName = Music;
        
        m_curentMusic = FMODUnity.RuntimeManager.CreateInstance(Music);
        m_curentMusic.start();
        
        SetTimelinePosition(timeCode);
    }
    
    public void PlayAmbiance(string ambiance)
    {
        if (m_curenAmbiance != null)
        {
            if (string.Compare(m_ambiance, ambiance) == 0)
                return;
			
            m_curenAmbiance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        
        m_ambiance = ambiance;

        // A null or empty path only stops the old ambiance and leaves no instance playing.
        if (string.IsNullOrEmpty(ambiance))
        {
            m_curenAmbiance = null;
            return;
        }
        
        m_curenAmbiance = FMODUnity.RuntimeManager.CreateInstance(ambiance);
        m_curenAmbiance.start();
    }

    public void StopMusic()
    {
        m_previousMusicName = m_musicName;
        m_previousAambiance = m_ambiance;
        m_musicName = string.Empty;
        m_ambiance = string.Empty;
        if (m_curenAmbiance != null)
            m_curenAmbiance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        if (m_curentMusic != null)
            m_curentMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// The music restarts from timeline position 0, because PlayMusic uses its default time code
    /// here.
    /// </summary>
    public void RestartMusic()
    {
        PlayMusic(m_previousMusicName);
        PlayAmbiance(m_previousAambiance);
    }

    public void SetTimelinePosition(int timeCode)
    {
        // FMOD Studio takes the timeline position in milliseconds.
        m_curentMusic.setTimelinePosition(timeCode);
    }

    public void SetProgression(float progression)
    {
        // This sets the event parameter named progression on the current music only.
        m_curentMusic.setParameterValue("progression", progression);
    }
}
