/*
 * Drives camera shakes through the CameraTools component on the main camera, calling its shake
 * method every frame for each configured entry. On enable it can play all entries one after
 * another, each after its own delay; Shake plays a single entry at once. Each entry uses either a
 * fixed seed or a fresh random seed drawn every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakeCamController : MonoBehaviour
{
    [Serializable]
    class ShakeParams
    {
        public float delay;
        public float amplitude;
        public float frequency;
        public float duration;
        public float decay;
        public bool randomSeed;
        public Vector2 seed = new Vector2 (0,0);
    }

    [SerializeField] private bool shakeOnEnable;
    [SerializeField] private ShakeParams[] shakeParams;

    /// <summary>
    /// Looked up in Start, and again in DoShake if it is still null, so shakes started from
    /// OnEnable, which runs before Start, still find it.
    /// </summary>
    private CameraTools cameraTools;
    private WaitForEndOfFrame wait;
    
    void Start()
    {
        wait = new WaitForEndOfFrame();
        if (cameraTools == null)
            cameraTools = Camera.main.GetComponent<CameraTools>();
    }

    private void OnEnable()
    {
        if (shakeOnEnable == true)
        {
            StartCoroutine(MultiShakeCoroutine());
        }
    }

    IEnumerator MultiShakeCoroutine()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        for (int i = 0; i < shakeParams.Length; i++)
        {
            yield return new WaitForSeconds(shakeParams[i].delay);
            float time = 0;
            // The test uses <=, so a duration of 0.5 at 60 frames per second gives about 31 calls,
            // including one at time 0.
            while (time <= shakeParams[i].duration)
            {
                DoShake(i);
                time += Time.deltaTime;
                yield return wait;
            }
        }
    }

    IEnumerator ShakeCoroutine(int i)
    {
        float time = 0;
        while (time <= shakeParams[i].duration)
        {
            DoShake(i);
            time += Time.deltaTime;
            yield return wait;
        }
    }

    public void Shake(int i)
    {
        StartCoroutine(ShakeCoroutine(i));
    }

    private void DoShake(int i)
    {
        Vector2 seed;
        if (shakeParams[i].randomSeed)
        {
            seed.x = UnityEngine.Random.value;
            seed.y = UnityEngine.Random.value;
        }
        else
            seed = shakeParams[i].seed;
        
        if (cameraTools == null)
            cameraTools = Camera.main.GetComponent<CameraTools>();

        cameraTools.Skake(shakeParams[i].amplitude, shakeParams[i].frequency, shakeParams[i].decay, seed);
    }
}
