/*
 * Fades the background out, then unloads the named scene once the fade is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IlluCloser : MonoBehaviour {

	public Image BG;
	public string sceneToUnload = "PresentMobs";

	public void Close()
	{

		TweenAlpha.AddTween (BG.gameObject, 0.5f, 0.0f, 0.3f);
		StartCoroutine (CloseCoroutine ());
	}

	IEnumerator CloseCoroutine()
	{
		// 0.4 seconds lets the 0.3 second fade finish first.
		yield return new WaitForSeconds (0.4f);
		SceneManager.UnloadSceneAsync (sceneToUnload);
	}
}
