/*
 * Produces random lightning flashes through the AmbientColorControler's additive colour. Update
 * starts a coroutine whenever none is running. The coroutine waits a random delay, ramps a grey
 * flash up at inSpeed and back down at outSpeed, then clears the additive colour.
 */
using UnityEngine;
using System.Collections;

public class AmbientColorStorm : MonoBehaviour {

    [SerializeField]
    private Vector2 lightningFrequency;

    [SerializeField]
    private Vector2 lightningStrength;

    [SerializeField]
    private float inSpeed;
    [SerializeField]
    private float outSpeed;

    private float lightningValue;

    /// <summary>
    /// Prevents overlapping flashes. It is set when the coroutine starts and cleared only at its
    /// very end.
    /// </summary>
    private bool lightning;

    private AmbientColorControler m_ambientColorControler;

    void OnEnable()
    {
        lightningValue = 0;
        lightning = false;
    }

    void Start ()
    {
        m_ambientColorControler = GameObject.FindGameObjectWithTag("AmbientColorControler").GetComponent<AmbientColorControler>();
    }

	void Update ()
    {
	    if(!lightning)
        {
            StartCoroutine(LightningCoroutine());
        }
	}

    IEnumerator LightningCoroutine()
    {
        lightning = true;
        var wait = new WaitForEndOfFrame();

        // The delay is picked at random between lightningFrequency.x and lightningFrequency.y
        // seconds.
        yield return new WaitForSeconds(Random.Range(lightningFrequency.x, lightningFrequency.y));

        float strenght = Random.Range(lightningStrength.x, lightningStrength.y);
        // Alpha is zero, so the flash brightens RGB only. With a strength of 0.4 the peak additive
        // colour is (0.4, 0.4, 0.4, 0).
        Color lightningColor = new Color(strenght, strenght, strenght, 0f);

        while (lightningValue < 1)
        {
            // With inSpeed 4 the rise takes about a quarter second. The value can overshoot 1, so
            // it is pinned to exactly 1 afterwards.
            lightningValue += Time.deltaTime * inSpeed;
            m_ambientColorControler.additiveColor = lightningColor * lightningValue;
            m_ambientColorControler.ApplyColor();

            yield return wait;
        }

        lightningValue = 1;
        m_ambientColorControler.additiveColor = lightningColor;
        m_ambientColorControler.ApplyColor();

        while (lightningValue > 0)
        {
            lightningValue -= Time.deltaTime * outSpeed;
            m_ambientColorControler.additiveColor = lightningColor * lightningValue;
            m_ambientColorControler.ApplyColor();

            yield return wait;
        }

        lightningValue = 0;
        m_ambientColorControler.additiveColor = new Color(0, 0, 0, 0);
        m_ambientColorControler.ApplyColor();
        lightning = false;
    }
}
