/*
 * Publishes the global shader colour _AmbientColor as ambientColor times multiplicativeColor plus
 * additiveColor. Other scripts change the fields and call ApplyColor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AmbientColorControler : MonoBehaviour {

    public Color ambientColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color additiveColor = new Color(0f, 0f, 0f, 0f);
    public Color multiplicativeColor = new Color(1f, 1f, 1f, 1f);

    private void Awake()
    {
        // Sets mid grey on load, regardless of the serialized fields, until ApplyColor is first
        // called.
        Shader.SetGlobalColor("_AmbientColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
    }

    public void ApplyColor()
    {
        Shader.SetGlobalColor("_AmbientColor", ambientColor * multiplicativeColor + additiveColor);
    }
}
