/*
 * Ticking apply, even in the editor, gives every particle system under this object the fixed seed
 * and turns off auto seeding and play on awake. It then clears apply so the change runs once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParticleSeed : MonoBehaviour
{
    [SerializeField] private uint seed;
    [SerializeField] private bool apply;

    void Update()
    {
        if (apply == true)
        {
            ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].useAutoRandomSeed = false;
                particleSystems[i].randomSeed = seed;
                ParticleSystem.MainModule mainModule = particleSystems[i].main;
                mainModule.playOnAwake = false;
            }
            apply = false;
        }
    }
}
