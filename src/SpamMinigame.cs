/*
 * Counts taps while the game is running. Each tap lowers the life gauge fill, and reaching
 * HitCountRequier taps completes the game.
 */
using UnityEngine;

public class SpamMinigame : BaseMinigame {
    [Header("Spam")]
    public int HitCountRequier = 25;
    private int CurrentHitCount;

    override public void StartMinigame()
    {
        CurrentHitCount = 0;
        base.StartMinigame();
    }

    public void OnHit()
    {
        if (State == MinigameState.RUNNING)
        {
            CurrentHitCount = Mathf.Clamp(CurrentHitCount + 1, 0, HitCountRequier);
            // With 25 required, each tap removes 0.04 of the fill.
            LifeGauge.fillAmount = 1 - CurrentHitCount / (float)HitCountRequier;

            PlayHitFX();

            if (CurrentHitCount >= HitCountRequier)
            {
                OnCompleted();
            }
        }
    }
}
