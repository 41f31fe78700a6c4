/*
 * A level-validation button: it bounces, plays a sound, fades a black fader in over 0.2 s when
 * replacing the scene, then loads SceneToLoad. It has no click guard, so each click starts another
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadSceneStory : MonoBehaviour
{
    public string SceneToLoad;
    public bool Additive;

    public Image Fader;
    public void OnClic()
    {
        StartCoroutine(ToSceneCoroutine());
    }

    protected virtual IEnumerator ToSceneCoroutine()
    {
        TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_LevelSelectValidation", default(Vector3));

        // Additive loads keep the current scene, so the fader is left alone.
        if (!Additive)
        {
            Fader.color = new Color(0f,0f,0f,0f);
            Fader.gameObject.SetActive(true);
            TweenAlpha.AddTween(Fader.gameObject, 0f, 1f, 0.2f);
        }

        yield return new WaitForSeconds(0.2f);
        
        Load();
    }

    protected void Load()
    {
        if (Additive)
        {
            SceneManager.LoadScene(SceneToLoad, LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadScene(SceneToLoad);
        }
    }
}
