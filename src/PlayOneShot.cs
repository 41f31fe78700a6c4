/*
 * Plays the FMOD event in eventName once per PLaySound call, without keeping an instance.
 */
using FMODUnity;
using UnityEngine;

public class PlayOneShot : MonoBehaviour
{
    [EventRef]
    public string eventName = "event:/UI/UI_SurikenBonus";
    
    public void PLaySound()
    {
        RuntimeManager.PlayOneShot(eventName);
    }
}
