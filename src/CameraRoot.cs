/*
 * Sets a different orthographic camera size on iPhone X devices.
 */
using UnityEngine;

public class CameraRoot : MonoBehaviour
{
    public Camera camera;

    public void Awake()
    {
    if(NindashTools.IsIphoneX())
      camera.orthographicSize = 115;
    }
}
