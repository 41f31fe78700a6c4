/*
 * At start, makes the target canvas render with the main camera.
 */
using UnityEngine;

public class SetCameraCanvas : MonoBehaviour
{
    public Canvas TargetCanvas;

    void Start()
    {
        TargetCanvas.worldCamera = Camera.main;
    }
}
