/*
 * Plays the end cutscene ambiance through the tagged music controller when the scene wakes;
 * QuitScene returns to story selection and stops the music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ending : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		GameObject musicObject = GameObject.FindGameObjectWithTag ("MusicControler");
		AudioGlobalControler musicControler = null;
		// Without a tagged music object, the audio step is skipped.
		if (musicObject != null) {
            musicControler = musicObject.GetComponent<AudioGlobalControler>();
            musicControler.PlayAmbiance ("event:/AMB/Amb_EndCustscene");
		}
	}

	void QuitScene()
	{
		SceneManager.LoadScene ("StorySelection");
		GameObject musicObject = GameObject.FindGameObjectWithTag ("MusicControler");
		AudioGlobalControler musicControler = null;
		if (musicObject != null) 
		{
			musicControler = musicObject.GetComponent<AudioGlobalControler> ();
			musicControler.StopMusic ();
		}
	}
}
