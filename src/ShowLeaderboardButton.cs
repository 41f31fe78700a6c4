/*
 * A click plays ClicSound, pulses the button's scale and asks SocialManager to show the
 * leaderboard, passing -1.
 */
using UnityEngine;

public class ShowLeaderboardButton : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string ClicSound = "event:/UI/UI_Gen_Clic";

    public void OnClic()
    {
        Debug.Log("BUTTON");
        FMODUnity.RuntimeManager.PlayOneShot(ClicSound);
        TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        SocialManager.Instance.ShowLeaderboard(-1);
    }
}
