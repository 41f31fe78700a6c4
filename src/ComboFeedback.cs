/*
 * Plays a combo text animation each time the object is enabled. Curves drive text and outline
 * alpha, scale and vertical offset over a normalised time, and after a delay the object is
 * destroyed or deactivated. A deactivated object can be enabled again to replay the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboFeedback : MonoBehaviour
{
    [SerializeField]
    private Text comboCount;

    [SerializeField]
    private AnimationCurve textAlphaCurve;

    [SerializeField]
    private Outline textOutline;

    [SerializeField]
    private AnimationCurve outlineAlphaCurve;

    [SerializeField]
    private Transform textTransform;

    [SerializeField]
    private float scaleMultiplier;

    [SerializeField]
    private AnimationCurve scaleXCurve;

    [SerializeField]
    private AnimationCurve scaleYCurve;

    [SerializeField]
    private float positionMultiplier;

    [SerializeField]
    private AnimationCurve positionYCurve;

    [SerializeField]
    private float animationDuration;

    [SerializeField]
    private float delayAtEnd;

    [SerializeField]
    private bool destroyOnEnd;

    private WaitForEndOfFrame wait;
    private WaitForSeconds waitAtEnd;

    private Color textColor;
    private Color outlineColor;

    private void Awake()
    {
        // Caches the waits and base colours, so the curves replace only alpha. delayAtEnd is read
        // only here.
        wait = new WaitForEndOfFrame();
        waitAtEnd = new WaitForSeconds(delayAtEnd);

        textColor = comboCount.color;
        outlineColor = textOutline.effectColor;
    }

    private void OnEnable()
    {
        StartCoroutine(AnimationCoroutine());
    }

    public void SetFeedback(int combo)
    {
        comboCount.text = "x" + combo.ToString();
    }

    private IEnumerator AnimationCoroutine()
    {
        float time = 0f;

        // Time grows by frame time divided by animationDuration. With 0.5 s at 60 fps it grows by
        // about 0.033 per frame, so the loop runs about 30 frames, and a zero duration ends it
        // after one frame. The last evaluated time is below 1.
        while (time < 1f)
        {
            comboCount.color = new Color(textColor.r, textColor.g, textColor.b, textAlphaCurve.Evaluate(time));
            textOutline.effectColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineAlphaCurve.Evaluate(time));
            textTransform.localScale = new Vector3(scaleXCurve.Evaluate(time), scaleYCurve.Evaluate(time), 1f) * scaleMultiplier;
            textTransform.localPosition = new Vector3(0f, positionYCurve.Evaluate(time), 0f) * positionMultiplier;

            time += Time.deltaTime / animationDuration;

            yield return wait;
        }

        yield return waitAtEnd;

        if (destroyOnEnd)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
