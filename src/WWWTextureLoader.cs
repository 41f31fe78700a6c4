/*
 * Downloads an image from a URL on a GameObject it creates itself. It then raises OnLoad with the
 * texture, or with null when the request reports an error.
 */
using System;
using System.Collections;
using UnityEngine;


public class WWWTextureLoader : MonoBehaviour {

    private string _url;
    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check even when nobody has
    /// subscribed.
    /// </summary>
    public event Action<Texture2D> OnLoad = delegate {};

    public static WWWTextureLoader Create() {
        return new GameObject("WWWTextureLoader").AddComponent<WWWTextureLoader>();
    }

    public void LoadTexture(string url) {
        _url = url;
        StartCoroutine(LoadCoroutin());
    }
	
	IEnumerator LoadCoroutin() {
        WWW www = new WWW(_url);
        yield return www;

        if(www.error == null)
        {
           OnLoad(www.texture);
        }
        else {
            OnLoad(null);
        }
    }
}
