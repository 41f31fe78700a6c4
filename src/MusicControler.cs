/*
 * Starts a scene's music and ambiance on the persistent audio controller. If no object tagged
 * MusicControler exists, the controller is created from the prefab. The music begins at a time
 * code picked at random from StartTimeCode.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class MusicControler : MonoBehaviour
{
    public AudioGlobalControler ControlerPrefab;
    
    [EventRef]
    public string Music = "event:/MUSIC/MUS_Level_01";
    
    [EventRef]
    public string Ambiance = string.Empty;

    public List<int> StartTimeCode = new List<int>();

    private void Awake()
    {
        // Adding 0 means the list is never empty, so the random pick always finds an entry.
        StartTimeCode.Add(0);
        var MusicGO = GameObject.FindGameObjectWithTag("MusicControler");
        AudioGlobalControler audioControler = null;
        
        if (MusicGO != null)
        {
            audioControler = MusicGO.GetComponent<AudioGlobalControler>();
        }
        else
        {
            audioControler = Instantiate(ControlerPrefab);
        }

        // Random.value can return 1, so the index is kept on the last entry of the list.
        int codeTime = StartTimeCode[Mathf.Min((int) (UnityEngine.Random.value * StartTimeCode.Count), StartTimeCode.Count - 1)];
        audioControler.PlayMusic(Music, codeTime);
        audioControler.PlayAmbiance(Ambiance);
    }
}
