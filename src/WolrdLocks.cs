/*
 * On Start, destroys this object once the last unlocked level reaches levelTreshold; for example,
 * 30 against 30 destroys it.
 */
using UnityEngine;

public class WolrdLocks : MonoBehaviour
{
    public int levelTreshold;

    private void Start()
    {
        int currentLevel = SaveManager.GetLastLevelUnocked();
        if(currentLevel >= levelTreshold)
        {
            Destroy(gameObject);
        }
    }
}
