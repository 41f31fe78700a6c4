/*
 * Opens the enemy presentation scene on top of the current one and passes it the illustration id
 * through PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PresentMob : MonoBehaviour {

	public int IlluId;
	public bool HasShownIllu = false;
	public bool NeedShowIllu = true;

	public bool IsActive()
	{
		return SceneManager.GetSceneByName ("PresentMobs").isLoaded;
	}

	public void Present()
	{
		NeedShowIllu = false;
		StartCoroutine (PresentCoroutine ());
	}

	IEnumerator PresentCoroutine()
	{
		yield return new WaitForSeconds (0.3f);
		// activer l'interface, lui passer l'id de l'illu
		string id = IlluId.ToString ("D3");
		PlayerPrefs.SetString ("IlluToShow", id);
		SceneManager.LoadScene ("PresentMobs", LoadSceneMode.Additive);
		yield return new WaitForSeconds (0.1f);
		HasShownIllu = true;
	}
}
