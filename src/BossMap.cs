/*
 * Handles the boss landing: it plays the impact particles and landing sound, shakes the camera if
 * one is assigned, hides the stele, then runs a short hit-stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossMap : MonoBehaviour
{
    public GameObject VisualRoot;
    public ParticleSystem ImpactFX;
    public GameObject StelVisual;
    [SerializeField]
    private ShakeCamController shakeCamController;

    public void earthQake()
    {
        ImpactFX.Play();
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_Boss_Land", default(Vector3));
        if (shakeCamController != null)
        {
            shakeCamController.Shake(0);
        }        
        StelVisual.SetActive(false);
        StartCoroutine(ResetTimeCoroutine());
    }

    public void Fallin()
    {
        
    }

    /// <summary>
    /// Real-time waits are needed here, because scaled time barely moves at timeScale 0.01. Time is
    /// nearly frozen for 0.2 s.
    /// </summary>
    private IEnumerator ResetTimeCoroutine()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        Time.timeScale = 0.01f;
        yield return new WaitForSecondsRealtime(0.2f);
        Time.timeScale = 1f;
    }
}
