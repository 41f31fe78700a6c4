/*
 * Removes its own game object on wake when the saved shuriken total is below ShurikenCount.
 */
using UnityEngine;

public class ButtonCondition : MonoBehaviour
{
    public int ShurikenCount;

    private void Awake()
    {
        if (SaveManager.CurrentShurikenCount() < ShurikenCount)
        {
            Destroy(this.gameObject);
        }
    }
}
