/*
 * Decor that stays hidden, with its animator off, for 1.5 seconds after Awake. It then shows its
 * visual and pentacle, enables the animator and, half a second later, fires the pentacle's Close
 * trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fleau : DecorCollision
{
    [Header("Fleau")]
    public GameObject Pentacle;
    public GameObject Visual;

    Animator animator;
    protected override void Awake()
    {
        Visual.SetActive(false);
        Pentacle.SetActive(false);

        // The coroutine only runs to its first wait here, so animator is assigned before the
        // coroutine uses it.
        StartCoroutine(AwakeCoroutine());
        animator = GetComponent<Animator>();
        animator.enabled = false;


        base.Awake();
    }

    IEnumerator AwakeCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        Visual.SetActive(true);
        animator.enabled = true;

        Pentacle.SetActive(true);
        yield return new WaitForSeconds(.5f);
        Pentacle.GetComponent<Animator>().SetTrigger("Close");

    }
}
