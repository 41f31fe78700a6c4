/*
 * Records a particle effect frame by frame to numbered PNG files under the project's data folder,
 * in a subfolder named after the effect and the camera background color. Pressing Space starts a
 * capture that renders the camera into an off-screen texture and writes one image per frame.
 * Pressing it again ends the loop after the current frame.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ParticleCapture : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private int framerate;
    [SerializeField] private int resolutionX;
    [SerializeField] private int resolutionY;
    [SerializeField] private ParticleSystem pSystem;

    int number;
    string path;
    bool capturing;

    ParticleSystem[] pSystems;

    bool capture;

    void Awake()
    {
        number = 0;
        if (cam == null)
            cam = Camera.main;

        // The background color string is part of the path, so captures over different backgrounds
        // land in separate folders.
        path = Application.dataPath + "/ScreenShots/" + pSystem.gameObject.name + "/" + cam.backgroundColor.ToString() + "/";
        Directory.CreateDirectory(path);
        pSystems = pSystem.gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Only the flag is cleared here; capturing stays true until the coroutine ends, so the
            // branch below does not start a second capture on the same key press.
            if (capturing)
            {
                capture = false;
                Debug.Log("stop");
            }

            if (!capturing)
            {
                Application.targetFrameRate = framerate;
                StartCoroutine(Capture());
            }
        }
    }

    IEnumerator Capture()
    {
        capturing = true;
        capture = true;
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(resolutionX, resolutionY, TextureFormat.ARGB32, false);
        RenderTexture rt = new RenderTexture(resolutionX, resolutionY, 24);
        cam.targetTexture = rt;

        pSystem.Play();

        while (capture)
        {
            cam.Render();
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, resolutionX, resolutionY), 0, 0);
            byte[] bytes = tex.EncodeToPNG();
            File.WriteAllBytes(path + number.ToString() + ".png", bytes);
            number++;
            Debug.Log(number);
            yield return waitForEndOfFrame;
        }

        Destroy(tex);
        cam.targetTexture = null;
        Destroy(rt);

        capturing = false;
    }
}
