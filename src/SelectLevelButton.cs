/*
 * A click plays a short press-scale tween on the button, then loads SceneToLoad after 0.2 seconds,
 * once the 0.15 second tween is over.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectLevelButton : MonoBehaviour
{
    public string SceneToLoad;

    public Image Shuriken1;
    public Image Shuriken2;
    public Image Shuriken3;

    public void OnClic()
    {
        StartCoroutine(ToSceneCoroutine());
    }

    IEnumerator ToSceneCoroutine()
    {
        TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene(SceneToLoad);
    }
}
