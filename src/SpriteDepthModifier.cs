/*
 * Sets this sprite's sortingOrder to ParentSprite's plus Offset, one above by default, whenever
 * Apply is called; it fetches the sprite itself if Awake has not run.
 */
using UnityEngine;

public class SpriteDepthModifier : MonoBehaviour
{
	public SpriteRenderer ParentSprite;

	SpriteRenderer m_sprite;

	public int Offset = 1;

	public void Awake()
    {
		m_sprite = GetComponent<SpriteRenderer>();
	}

    public void Apply()
    {
		if(m_sprite == null)
			m_sprite = GetComponent<SpriteRenderer>();
		m_sprite.sortingOrder = ParentSprite.sortingOrder + Offset;
	}
}
