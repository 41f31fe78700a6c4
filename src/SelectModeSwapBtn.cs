/*
 * Swaps which of two stacked mode buttons, story or endless, is shown. A click slides the shown
 * button out and the other in from the side set by IsLeftButton, fading them crosswise. Both
 * buttons are locked during the slide, and afterwards only the arriving one takes input.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SelectModeSwapBtn : MonoBehaviour
{
    public Button StoryButton;
    public Button EndlessButton;
    public bool IsLeftButton;
    Vector3 m_finalPosition;

    public void Awake()
    {
        // The story button's starting spot is the shared resting position that both buttons slide
        // to and from.
        m_finalPosition = StoryButton.transform.localPosition;
    }

    public void OnClic()
    {
        StartCoroutine(ClicCoroutine());
    }

    public IEnumerator ClicCoroutine()
    {
        RectTransform selectedR;
        RectTransform unSelectedR;
        bool storyInFront = false;

        // Both buttons are locked only while a swap slides, so a click then is dropped.
        if (!StoryButton.interactable && !EndlessButton.interactable)
        {
            yield break;
        }

        // With -1 the incoming button enters from the left and the outgoing one leaves to the
        // right; 1 reverses this.
        int direction = IsLeftButton ? -1 : 1;
        selectedR = StoryButton.GetComponent<RectTransform>();
        unSelectedR = EndlessButton.GetComponent<RectTransform>();

        // The non-interactable button is the hidden one, so if story is hidden it is the one
        // coming to the front.
        if (!StoryButton.interactable)
        {
            storyInFront = true;
            selectedR = EndlessButton.GetComponent<RectTransform>();
            unSelectedR = StoryButton.GetComponent<RectTransform>();
        }

        StoryButton.interactable = false;
        EndlessButton.interactable = false;

        float tweenDuration = 0.3f;
        TweenPosition.AddTween(unSelectedR.gameObject, m_finalPosition + direction * new Vector3(unSelectedR.rect.width, 0, 0), m_finalPosition, tweenDuration);
        TweenPosition.AddTween(selectedR.gameObject, m_finalPosition, m_finalPosition - new Vector3(unSelectedR.rect.width * direction, 0, 0), tweenDuration);
        TweenAlpha.AddTween(unSelectedR.gameObject, 0, 1, tweenDuration);
        TweenAlpha.AddTween(selectedR.gameObject, 1, 0, tweenDuration);

        yield return new WaitForSeconds(tweenDuration);

        // After the 0.3 second slide, only the front button takes clicks and raycasts, so the
        // faded one beneath cannot catch taps.
        StoryButton.interactable = storyInFront;
        StoryButton.GetComponent<Image>().raycastTarget = storyInFront;

        EndlessButton.interactable = !storyInFront;
        EndlessButton.GetComponent<Image>().raycastTarget = !storyInFront;
    }
}
