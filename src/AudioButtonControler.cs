/*
 * Binds a toggle to the music or sound preference in SaveManager. The toggle is on when that audio
 * is off, so both reading and saving invert isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioButtonControler : MonoBehaviour
{
    public AudioButtonType AudioControl;
    public Toggle Toggle;

   public void Awake()
    {
        // Loading the preferences first makes the static flags current before they are read.
        SaveManager.LoadAudioPreferences();
        switch (AudioControl)
        {
            case (AudioButtonType.MUSIC):
                Toggle.isOn = !SaveManager.s_musicEnable;
                break;
            case (AudioButtonType.SOUNDS):
                Toggle.isOn = !SaveManager.s_SoundEnable;
                break;
        }
    }

    public void OnClic()
    {
        switch (AudioControl)
        {
            case (AudioButtonType.MUSIC):
                SaveManager.SaveMusicPreference(!Toggle.isOn);
                break;
            case (AudioButtonType.SOUNDS):
                SaveManager.SaveSoundPreference(!Toggle.isOn);
                break;
        }
    }
}
