/*
 * Plays a hit-zone warning. The sprite fades in and pulses between black and white, speeding up
 * over the duration. It then turns black, triggers a camera shake, fades out and lets the wave
 * particles play. The object deactivates once the particles have died. The wave particles only
 * advance when Advance is called.
 */
using UnityEngine;
using System.Collections;

public class DonkeySkullHitZone : MonoBehaviour
{
    [SerializeField]
    private float duration;
    [SerializeField]
    private float pulsationSpeed;
    [SerializeField]
    private float pulsationSpeedUp;
    [SerializeField]
    private float minAlpha;
    [SerializeField]
    private float fadeDuration;
    [SerializeField]
    private SpriteRenderer SpriteRenderer;
    [SerializeField]
    private ParticleSystem waveFX;
    [SerializeField]
    private ShakeCamController shakeCamController;

    private ParticleSystem[] waveEmitters;

    private bool m_playFX;
    private float m_previousdt = -1f;

    private void Awake()
    {
        waveEmitters = waveFX.GetComponentsInChildren<ParticleSystem>();
    }

    void OnEnable()
    {
        Play();
    }

    public void Play()
    {
        StartCoroutine(DonkeySkullHitZoneCoroutine());
    }

    IEnumerator DonkeySkullHitZoneCoroutine()
    {
        var wait = new WaitForEndOfFrame();
        SpriteRenderer.color = new Color(0f, 0f, 0f, 0f);
        float value = 0f;
        // Starting at -pi/2 makes the sine begin at -1, so the pulse starts at 0 (black), matching
        // the initial colour.
        float timer = -Mathf.PI / 2f;
        m_playFX = false;

        TweenAlpha.AddTween(SpriteRenderer.gameObject, 0f, 1f, fadeDuration);

        while (value < duration)
        {
            float pulse = Mathf.Sin(timer) * 0.5f + 0.5f;
            SpriteRenderer.color = new Color(pulse, pulse, pulse, SpriteRenderer.color.a);

            value += Time.deltaTime;
            // The phase rate grows with progress. With pulsationSpeed 5 and pulsationSpeedUp 0.2,
            // each step near the end adds 5*dt plus almost 0.2.
            timer += Time.deltaTime * pulsationSpeed + value / duration * pulsationSpeedUp;

            yield return wait;
        }
        SpriteRenderer.color = new Color(0f, 0f, 0f, SpriteRenderer.color.a);

        // From here on, Advance starts simulating the wave emitters.
        m_playFX = true;

        if(shakeCamController != null)
        {
            shakeCamController.Shake(0);
        }

        TweenAlpha.AddTween(SpriteRenderer.gameObject, 1f, 0f, fadeDuration);
        yield return new WaitForSeconds(fadeDuration);
        while (CheckIfParticleAlive())
        {
            yield return null;
        }
        gameObject.SetActive(false);
    }

    public void Advance(float dt)
    {
        // -1 means no sample yet. Later calls smooth dt with 30% weight on the new value: 0.02
        // followed by 0.03 gives 0.023.
        if(m_previousdt == -1f)
        {
            m_previousdt = dt;
        }
        else
        {
            m_previousdt = Mathf.Lerp(m_previousdt, dt, 0.3f);
        }

        if(!m_playFX)
        {
            return;
        }

        for (int i = 0; i < waveEmitters.Length; ++i)
        {
            // Advances each emitter by the smoothed step without restarting it. Children are not
            // included in the call because they are already in the array.
            waveEmitters[i].Simulate(m_previousdt, false, false, false);
        }
    }

    private bool CheckIfParticleAlive()
    {
        for (int i = 0; i < waveEmitters.Length; ++i)
        {
            if (waveEmitters[i].IsAlive(false))
            {
                return true;
            }
        }
        return false;
    }
}
