/*
 * Base for collection panels that caches a badge flag, computing it on the first NeedPastille
 * call; Viewed clears the flag.
 */
using UnityEngine;

public class ICollectionPanel : MonoBehaviour
{
	public CollectionRoot CollectionRoot;
	protected bool m_needPastille;
	private bool m_checkOnce;

	public virtual bool NeedPastille()
	{
		if (!m_checkOnce)
		{
			RecheckPastille();
			m_checkOnce = true;
		}
		return m_needPastille;
	}

	public virtual void RecheckPastille()
	{
		m_checkOnce = true;
	}

	public void Viewed()
	{
		m_needPastille = false;
	}
}
