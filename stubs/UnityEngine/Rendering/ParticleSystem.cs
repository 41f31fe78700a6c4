// Stand-in for the Unity engine's ParticleSystem: emits and ages particles in game time, alive while playing and until its duration and particles end.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Particles age and move by their velocity on each frame tick while the system is not paused.
    /// A playing system turns its rate over time into whole particles and carries the fraction over
    /// to the next step, until a non-looping duration runs out.
    /// </summary>
    public sealed class ParticleSystem : Component, IFrameTick
    {
        const int MaxParticles = 1000;

        float m_duration = 5f, m_time, m_rate = 10f, m_emitDebt;
        MinMaxCurve m_startLifetime = 5f;
        bool m_loop = true, m_playOnAwake = true, m_emitting, m_started, m_paused;
        List<Particle> m_particles = new List<Particle>();

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration { get => m_ps.m_duration; set => m_ps.m_duration = value; }
            public bool loop { get => m_ps.m_loop; set => m_ps.m_loop = value; }
            public bool playOnAwake { get => m_ps.m_playOnAwake; set => m_ps.m_playOnAwake = value; }
            public MinMaxCurve startLifetime { get => m_ps.m_startLifetime; set => m_ps.m_startLifetime = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public MinMaxCurve rateOverTime { get => m_ps.m_rate; set => m_ps.m_rate = value.constant; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool loop { get => m_loop; set => m_loop = value; }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }
        public int particleCount => m_particles.Count;

        void OnEnable() { if (m_playOnAwake) Play(false); }
        void OnDisable() { m_emitting = m_started = m_paused = false; m_particles.Clear(); }

        public void Play(bool withChildren = true)
        {
            if (!gameObject.activeInHierarchy) return;
            if (!m_emitting) { m_time = 0f; m_emitDebt = 0f; }
            m_emitting = m_started = true;
            m_paused = false;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }

        public void Stop(bool withChildren = true)
        {
            m_emitting = m_paused = false;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
        }

        /// <summary>True while emitting or while any particle lives.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            if (m_emitting || m_particles.Count > 0) return true;
            if (withChildren) foreach (ParticleSystem ps in Children()) if (ps.IsAlive(false)) return true;
            return false;
        }

        /// <summary>Advances by t seconds (starting the system if it never ran), then leaves it paused.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            if (restart) { m_particles.Clear(); m_started = false; }
            if (!m_started) { m_time = 0f; m_emitDebt = 0f; m_emitting = m_started = true; }
            Advance(t);
            m_paused = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Simulate(t, false, restart, fixedTimeStep);
        }

        public void Emit(int count)
        {
            // Emitted particles start at the transform with zero velocity and the constant start
            // lifetime. Unity's Emit also applies the start speed, the shape and the other start
            // settings.
            for (int i = 0; i < count && m_particles.Count < MaxParticles; i++)
                m_particles.Add(new Particle { position = transform.position, remainingLifetime = m_startLifetime.constant, startLifetime = m_startLifetime.constant });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].remainingLifetime > 0) m_particles.Add(particles[i]);
        }

        void IFrameTick.Tick() { if (!m_paused) Advance(Time.deltaTime); }

        void Advance(float dt)
        {
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) m_particles.RemoveAt(i); else m_particles[i] = p;
            }
            if (!m_emitting) return;
            float end = m_loop ? float.MaxValue : m_duration;
            float active = Mathf.Max(0f, Mathf.Min(m_time + dt, end) - m_time);
            m_time += dt;
            m_emitDebt += m_rate * active;
            int n = (int)m_emitDebt;
            m_emitDebt -= n;
            Emit(n);
            if (m_time >= end) m_emitting = false;
        }

        List<ParticleSystem> Children()
        {
            List<ParticleSystem> l = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
            l.Remove(this);
            return l;
        }
    }
}
