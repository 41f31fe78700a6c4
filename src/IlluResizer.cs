/*
 * On every enable, moves and resizes Illu to the 4:3 values when the main camera aspect is above
 * 0.74; otherwise the layout is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class IlluResizer : MonoBehaviour {
    public Vector2 Size169;
    public Vector2 Size43;
    public Image Illu;	
    public Vector2 pos43 = new Vector2(0, 32);

    void OnEnable()
    {
        if (Camera.main.aspect > .74f)
        {
            Illu.GetComponent<RectTransform>().localPosition = pos43;
            Illu.GetComponent<RectTransform>().sizeDelta = Size43;
        }
    }
}
