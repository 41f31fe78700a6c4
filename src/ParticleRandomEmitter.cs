/*
 * While emit is set, emits one particle after a random delay between delayRange.x and
 * delayRange.y, then repeats. Clearing emit stops any pending wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleRandomEmitter : MonoBehaviour
{
    [SerializeField] private bool emit;
    [SerializeField] private ParticleSystem pSystem;
    [SerializeField] private Vector2 delayRange;

    bool emitting;

    private void OnEnable()
    {
        if (emit)
        {
            StartCoroutine(RandomEmitionCoroutine());
        }
    }

    void Update()
    {
        if (emit)
        {
            if (!emitting)
                StartCoroutine(RandomEmitionCoroutine());
        }

        else
        {
            StopAllCoroutines();
            emitting = false;
        }
    }

    IEnumerator RandomEmitionCoroutine()
    {
        // Set before the first yield, so the Update in the same frame as OnEnable does not start a
        // second coroutine.
        emitting = true;
        yield return new WaitForSeconds(Random.Range(delayRange.x, delayRange.y));
        pSystem.Emit(1);
        emitting = false;
    }
}
