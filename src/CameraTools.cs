/*
 * Perlin-noise camera shake. Skake starts or extends a shake. Update then offsets the local
 * position taken on enable, with an amplitude that falls linearly to zero, and snaps back when the
 * shake ends. With no shake running, the position taken at Start is held.
 */
using UnityEngine;

public class CameraTools : MonoBehaviour
{
    private Ninja m_ninja;
    private Vector3 m_expectedPosition;
    private float m_shakeDuration;
    private float m_initialShakeDuration;
    private float m_initialShakeAmplitude;
    private float m_shakeAmplitude;
    private float m_shakeFrequency;

    private Vector3 m_initialPosition;
    private Vector3 m_defaultPosition;  
    private Vector2 m_seed = Vector2.zero;

    void Start()
    {
        m_defaultPosition = transform.localPosition;
    }


    void OnEnable()
    {
        m_initialPosition = transform.localPosition;
    }

    void Update()
    {
        if (m_shakeDuration > 0)
        {
            m_shakeDuration -= Time.deltaTime;

            if (m_shakeDuration <= 0)
            {
                transform.localPosition = m_initialPosition;
                return;
            }

            // PerlinNoise returns roughly 0 to 1, which is remapped here to -1 to 1. The seed
            // picks a separate noise row for each axis.
            float shakevalueX = Mathf.PerlinNoise(m_shakeDuration * m_shakeFrequency, m_seed.x) * 2f - 1f;
            float shakevalueY = Mathf.PerlinNoise(m_shakeDuration * m_shakeFrequency, m_seed.y) * 2f - 1f;
            // Linear decay: an amplitude of 10 over a 1 s shake is 5 when 0.5 s remain.
            m_shakeAmplitude = m_initialShakeAmplitude * (m_shakeDuration / m_initialShakeDuration);
            m_expectedPosition = m_initialPosition + new Vector3(shakevalueX, shakevalueY, 0) * m_shakeAmplitude;
        }
        else
        {
            m_expectedPosition = m_defaultPosition;
        }

        transform.localPosition = m_expectedPosition;
    }

    public void Skake(float amplitude, float frequency, float duration, Vector2 seed)
    {
        // A call shorter than the shake in progress is ignored. Otherwise the longer duration wins
        // and the decay restarts from it.
        if (m_shakeDuration > duration) return;
        // The starting amplitude is only raised when the new amplitude is larger than the current
        // decayed one.
        if (amplitude > m_shakeAmplitude)
        {
            m_initialShakeAmplitude = amplitude;
        }
        m_shakeFrequency = frequency;
        if (duration > m_shakeDuration)
        {
            m_shakeDuration = duration;
        }
        m_initialShakeDuration = m_shakeDuration;
        m_seed = seed;
    }

    public void RegisterToCamera(Ninja ninja)
    {
        m_ninja = ninja;
    }
}
