/*
 * A bomb enemy that stays invisible until it drops below YAppearPosition in the viewport. Just
 * before that, it makes its Owner boss play Tap once. Strikes are ignored until it appears.
 */
using UnityEngine;

public class Boss01_Barrel : EnemyBomb
{
	[Header("Barrel")]
	public GameObject VisualRoot;
	public GameObject Shadow;

	public float YAppearPosition;
	public Animator BarrelAnimator;
	public ParticleSystem Sparkle;

	public GameObject Smoke;


	[HideInInspector]
	public Boss01 Owner;

	bool m_appeared;
	bool m_tapped;

	protected override void Awake()
	{
		base.Awake();
		VisualRoot.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		Shadow.SetActive(false);
		Smoke.SetActive(false);
		Shadow.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
	}
	public override void Advance (float dt)
	{
		float viewportY = ViewportPosition().y;
		// The 0.05 viewport margin makes the boss tap slightly before the barrel shows, and
		// m_tapped limits the tap to once.
		if(viewportY<YAppearPosition + 0.05f && !m_tapped)
		{
			Owner.Tap();
			FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_BossbarrelLaunch", default(Vector3));
			m_tapped = true;
		}

		if(viewportY<YAppearPosition && !m_appeared)
		{
			Sparkle.Play();
			Shadow.SetActive(true);
			Smoke.SetActive(true);

			TweenAlpha.AddTween(VisualRoot, 0f, 1f, 0.2f);
			TweenAlpha.AddTween(Shadow, 0f, 1f, 0.2f);
			BarrelAnimator.SetTrigger("Fall");
			m_appeared = true;
		}

		
		base.Advance (dt);
	}

	public override void OnStrike (Ninja ninja)
	{
		if(m_appeared)
		base.OnStrike (ninja);
	}
}
