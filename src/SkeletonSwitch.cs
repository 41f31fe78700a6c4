/*
 * SkeletonPreview_Part lists the skeleton ids a preview part holds. SkeletonSwitch shows either
 * its default image or its switched visual, one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkeletonPreview_Part : MonoBehaviour
{
    public List<int> SkeletonInside;
}

public class SkeletonSwitch : MonoBehaviour
{
    public Image VisualDefaul;
    public GameObject SwitchedVisual;

    public void Switch(bool enable)
    {
        VisualDefaul.gameObject.SetActive(!enable);
        SwitchedVisual.SetActive(enable);
    }
}
