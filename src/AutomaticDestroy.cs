/*
 * Destroys or deactivates its GameObject once its effects have finished. On enable, a coroutine
 * waits the optional lifetime and collects the selected child particle systems, animators and
 * IAutomaticDestroyable scripts. It then polls every m_checkFrameInterval frames until none of
 * them is still active.
 */
using UnityEngine;
using System.Collections;

public class AutomaticDestroy : MonoBehaviour
{
	[SerializeField]
	protected float m_lifetime;
	[SerializeField]
	[Range(1, 60)]
	protected int m_checkFrameInterval = 10;
	[SerializeField]
	protected bool m_Destroy;
	[SerializeField]
	protected bool m_checkParticleSystems;
	[SerializeField]
	protected bool m_disableLoopingParticleSystems;
	[SerializeField]
	protected bool m_checkAnimators;
	[SerializeField]
	protected bool m_checkScripts;

	protected Animator[] m_animators;
	protected ParticleSystem[] m_particleSystems;
	protected IAutomaticDestroyable[] m_scripts;

	public float Lifetime { set{ m_lifetime=value; }}
	public bool CheckParticleSystems { set{ m_checkParticleSystems = value; }}

	/// <summary>
	/// Runs on every enable, so a pooled object that is reactivated starts a fresh check.
	/// </summary>
	protected void OnEnable()
	{
		StartCoroutine(CheckCoroutine());
	}

	protected IEnumerator CheckCoroutine()
	{
		if(m_lifetime>0)
			yield return new WaitForSeconds(m_lifetime);

		// Components are gathered after the lifetime wait, so children added during that wait are
		// included.
		if(m_checkParticleSystems)
			m_particleSystems = GetComponentsInChildren<ParticleSystem>();

		if(m_checkAnimators)
			m_animators = GetComponentsInChildren<Animator>();

		if(m_checkScripts)
			m_scripts = GetComponentsInChildren<IAutomaticDestroyable>();

		while(!IsDone())
		{
			// With an interval of 10 the inner loop yields ten end-of-frame waits, so IsDone is
			// evaluated about every tenth frame.
			int frameBuffer = m_checkFrameInterval;
			do
			{
				yield return new WaitForEndOfFrame();
				--frameBuffer;
			} while(frameBuffer>0);
		}

		// m_Destroy chooses between removing the object and only disabling it so it can be reused.
		if(m_Destroy)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}

	protected bool IsDone()
	{
		if(m_checkParticleSystems && IsAnyParticleSystemAlive())
		{
			// Turning looping off lets looping systems die out, so a later check can report done.
			if(m_disableLoopingParticleSystems)
			{
				DisableParticleSystemLooping();
			}

			return false;
		}

		if(m_checkAnimators && IsAnyAnimatorPlaying())
			return false;

		if(m_checkScripts && IsAnyScriptAlive())
			return false;

		return true;
	}

	protected bool IsAnyParticleSystemAlive()
	{
		int length = m_particleSystems.Length;
		for(int i=0;i<length;++i)
			if(m_particleSystems[i]!=null && m_particleSystems[i].IsAlive(false))
				return true;
		return false;
	}

	protected void DisableParticleSystemLooping()
	{
		int length = m_particleSystems.Length;
		for(int i=0;i<length;++i)
		{
			if(m_particleSystems[i]!=null)
				m_particleSystems[i].loop = false;
		}
	}

	protected bool IsAnyAnimatorPlaying()
	{
		int length = m_animators.Length;
		for(int i=0;i<length;++i)
		{
			var animator = m_animators[i];
			if(animator.IsInTransition(0))
				return true;
			var info = animator.GetCurrentAnimatorStateInfo(0);
			// A state counts as playing until its normalized time reaches 1, and a looping state
			// always counts as playing.
			if(info.normalizedTime<1 || info.loop)
				return true;
		}
		return false;
	}

	protected bool IsAnyScriptAlive()
	{
		int length = m_scripts.Length;
		for(int i=0;i<length;++i)
		{
			var script = m_scripts[i];
			if(script!=null && script.IsAlive())
				return true;
		}
		return false;
	}
}
