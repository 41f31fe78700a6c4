/*
 * Pushes this object's colour settings into the scene's AmbientColorControler, which is found by
 * tag in Start. The flags choose which fields are copied every frame, and whether the shader
 * colour is recomputed every frame or once after each enable.
 */
using UnityEngine;
using System.Collections;

public class AmbientColorModifier : MonoBehaviour {

    public Color ambientColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color additiveColor = new Color(0f, 0f, 0f, 0f);
    public Color multiplicativeColor = new Color(1f, 1f, 1f, 1f);

    public bool modifyAmbientColor = false;
    public bool modifyAdditiveColor = false;
    public bool modifyMultiplicativeColor = false;
    public bool applyColor = false;
    public bool applyColorOnEnable = false;

    private AmbientColorControler m_ambientColorControler;

    void Start ()
    {
        // The first object tagged AmbientColorControler must carry that component.
        m_ambientColorControler = GameObject.FindGameObjectWithTag("AmbientColorControler").GetComponent<AmbientColorControler>();
    }

    void OnEnable()
    {
        if (applyColorOnEnable)
        {
            StartCoroutine(ApplyColorOnEnable());
        }
    }

    IEnumerator ApplyColorOnEnable()
    {
        // Waiting until the end of the frame lets Start run first on the first enable, so the
        // controller reference is set. Only ambientColor is copied here.
        yield return new WaitForEndOfFrame();
        m_ambientColorControler.ambientColor = ambientColor;
        m_ambientColorControler.ApplyColor();
    }

	void Update ()
    {
        if (modifyAmbientColor)
        {
            m_ambientColorControler.ambientColor = ambientColor;
        }

        if (modifyAdditiveColor)
        {
            m_ambientColorControler.additiveColor = additiveColor;
        }

        if (modifyMultiplicativeColor)
        {
            m_ambientColorControler.multiplicativeColor = multiplicativeColor;
        }

        // Copying fields alone changes nothing on screen. applyColor must be set for the shader
        // global to be recomputed.
        if (applyColor)
        {
            m_ambientColorControler.ApplyColor();
        }
    }
}
