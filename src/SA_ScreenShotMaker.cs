/*
 * Captures the whole screen into a new texture and passes it to OnScreenshotReady. GetScreenshot
 * starts the capture coroutine on the shared singleton instance.
 */
using UnityEngine;
using System.Collections;


public class SA_ScreenShotMaker : SA_Singleton<SA_ScreenShotMaker> {

    public System.Action<Texture2D> OnScreenshotReady;

    public void GetScreenshot() {
        StartCoroutine(SaveScreenshot());
    }


    IEnumerator SaveScreenshot() {
        // Reading pixels is only valid once the frame has finished rendering, so the capture waits
        // for the end of the frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        if(OnScreenshotReady != null) {
            OnScreenshotReady(tex);
        }
    }
}
