/*
 * Starting 0.5 s after Start, sets the Animator's "Shuriken" integer to 1, then fires "End" 1.25 s
 * later. The Animator must be on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
    private Animator m_animator;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
        StartCoroutine(ChainAnimation());
    }

    private IEnumerator ChainAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        m_animator.SetInteger("Shuriken",1);
        yield return new WaitForSeconds(1.25f);
        m_animator.SetTrigger("End");
    }

    private void Update()
    {
        
    }
}
