/*
 * Loops the Anim sprites on this object's renderer. Each frame it subtracts frame time from a
 * timer, steps to the next sprite each time the timer drops below zero and resets to animDuration,
 * and wraps to the first sprite after the last.
 */
using System.Collections.Generic;
using UnityEngine;
public class SpriteSwapper : MonoBehaviour
{
	public List<Sprite> Anim = null;
	public float animDuration = 0.05f;

	private int SpriteIndex = 0;

	protected SpriteRenderer m_renderer;

	private float m_animTimer;

	private void Awake()
	{
		m_renderer = GetComponent<SpriteRenderer>();
	}
	private void Update()
	{
		m_animTimer -= Time.deltaTime;

		if (m_animTimer < 0f)
		{
			SpriteIndex += 1;
			m_animTimer = animDuration;
		}

		ChangeSprite();
	}
	private void ChangeSprite()
	{
		m_renderer.sprite = GetSpriteIn(Anim);
	}

	public Sprite GetSpriteIn(List<Sprite> sprites)
	{
		if (SpriteIndex >= sprites.Count)
		{
			SpriteIndex = 0;
		}

		return sprites[SpriteIndex];
	}
}
