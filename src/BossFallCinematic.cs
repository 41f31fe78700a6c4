/*
 * Plays the boss intro: Awake lifts the boss visual 200 units up, and PlayIntro snaps the camera
 * to the stele, triggers the fall, pans to the level, then fades the canvas in. The whole sequence
 * takes about 7 s. PlayIntro runs only as a coroutine. SetEndState goes straight to the settled
 * look by hiding the stele and forcing the boss to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFallCinematic : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    public GameObject BossStel;
    public Transform BossStelPosition;
    public BossMap Boss;
    public Transform LeveLToFocus;
    public SlidingCamera Came;

    public void Awake()
    {
        Boss.VisualRoot.transform.localPosition = new Vector3(0f,200f,0f);
    }

    public IEnumerator PlayIntro()
    {
        CanvasGroup.alpha = 0;
        CanvasGroup.gameObject.SetActive(false);
        Came.SetPosition(BossStelPosition.position, true, true);
        yield return new WaitForSeconds(1f);
        Boss.GetComponent<Animator>().SetTrigger("Fall");
        yield return new WaitForSeconds(3f);
        // The pan uses speed 6, and speed 10 is restored once the canvas fades in.
        Came.SlideSpeed = 6f;
        Came.SetExpected(LeveLToFocus.position);
        yield return new WaitForSeconds(3f);
        CanvasGroup.gameObject.SetActive(true);
        TweenAlpha.AddTween(CanvasGroup.gameObject, 0f, 1f, 0.4f);
        Came.SlideSpeed = 10f;
    }

    public void SetEndState()
    {
        BossStel.gameObject.SetActive(false);
        Boss.GetComponent<Animator>().SetTrigger("ForceIdle");
    }
}
