/*
 * Public hooks for animation events that deactivate the GameObject or disable its Animator.
 */
using UnityEngine;

public class DeactivateAnimationEvent : MonoBehaviour
{
	public void Deactivate()
	{
        gameObject.SetActive(false);
    }

    public void DeactivateAnimator()
    {
        GetComponent<Animator>().enabled = false;
    }
}
