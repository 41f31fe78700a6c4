/*
 * Exposes play, stop and disable methods for animation events, each acting on one group of
 * particle emitters chosen by index. Disable either deactivates the object at once or checks every
 * half second until no emitter in any group is alive, then deactivates it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class pSystems
{
    public ParticleSystem[] emitters;
}

[ExecuteInEditMode]
public class ParticleAnimationEvents : MonoBehaviour {

    [SerializeField] private pSystems[] pSystems;
		
	/// <summary>
	/// Index i selects a group in pSystems, and an index out of range throws. Play(false) starts
	/// only the listed emitters, not their children.
	/// </summary>
	public void PlayParticleSystem(int i)
    {
        int pSCount = pSystems[i].emitters.Length;
        for (int j = 0; j < pSCount; j++)
        {
            pSystems[i].emitters[j].Play(false);
        }
    }

    public void Test(AnimationEvent v)
    {

    }

    public void StopParticleSystem(int i)
    {
        int pSCount = pSystems[i].emitters.Length;
        for (int j = 0; j < pSCount; j++)
        {
            pSystems[i].emitters[j].Stop(false);
        }
    }

    /// <summary>
    /// Passing 0 waits for the particles to finish; any other value hides the object immediately.
    /// </summary>
    public void Disable(int checkParticleSystems)
    {
        if (checkParticleSystems == 0)
        {
            StartCoroutine(WaitForParticlesCoroutine());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator WaitForParticlesCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (CheckParticlesSystems())
            yield return wait;
        gameObject.SetActive(false);

    }

    private bool CheckParticlesSystems()
    {
        int pSystemsLength = pSystems.Length;
        for (int i = 0; i < pSystemsLength; i++)
        {
            int emitterLength = pSystems[i].emitters.Length;
            for (int j = 0; j < emitterLength; j++)
            {
                if (pSystems[i].emitters[j].IsAlive(false))
                    return true;
            }
        }
        return false;
    }
}
