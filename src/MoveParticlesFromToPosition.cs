/*
 * Pulls each particle of this object's system toward targetPosition every frame, by a fraction
 * taken from speedCurve at the particle's normalized age. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoveParticlesFromToPosition : MonoBehaviour {

    public Transform targetPosition;

    public AnimationCurve speedCurve;

    private ParticleSystem m_particleSystem;

    ParticleSystem.Particle[] particles;

    // Use this for initialization
    void Start()
    {
        m_particleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

        // The buffer only grows, which avoids a new allocation every frame.
        if (particles == null || particles.Length < m_particleSystem.particleCount)
            particles = new ParticleSystem.Particle[m_particleSystem.particleCount];

        m_particleSystem.GetParticles(particles);

        for (int i = 0; i < m_particleSystem.particleCount; i++)
        {
            // Age is 1 minus remaining lifetime over start lifetime, so a particle halfway through
            // its life samples the curve at 0.5. A curve value of 1 snaps the particle onto the
            // target.
            particles[i].position = Vector3.Lerp(particles[i].position, targetPosition.position, speedCurve.Evaluate(1.0f - (particles[i].remainingLifetime / particles[i].startLifetime)));
        }
        m_particleSystem.SetParticles(particles, m_particleSystem.particleCount);
    }

}
