/*
 * Each frame, steers every live particle toward the target position plus offset. It blends the
 * particle's velocity toward that distance times speed, with the blend weight read from speedCurve
 * at the particle's age fraction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleAttraction : MonoBehaviour
{
    public AnimationCurve speedCurve;
    public float speed;
    public Transform targetPosition;
    public Vector3 offset;

    public ParticleSystem particleSystem;
    ParticleSystem.Particle[] particles;

    void Update()
    {
        if (particles == null || particles.Length < particleSystem.particleCount)
        {
            particles = new ParticleSystem.Particle[particleSystem.particleCount];
        }

        particleSystem.GetParticles(particles);

        Vector3 pos = targetPosition.position + offset;

        for (int i = 0; i < particleSystem.particleCount; i++)
        {
            // The age fraction runs from 0 at birth to 1 at death; for example, a lifetime of 2
            // with 0.5 left gives 0.75.
            float blend = speedCurve.Evaluate(1f - particles[i].remainingLifetime / particles[i].startLifetime);
            particles[i].velocity = Vector3.Lerp(particles[i].velocity, (pos - particles[i].position) * speed, blend);
        }

        particleSystem.SetParticles(particles, particleSystem.particleCount);
    }
}
