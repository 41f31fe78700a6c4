/*
 * Button handler that adds 10000 score through SaveManager on every click.
 */
using UnityEngine;

public class CheatScore : MonoBehaviour
{
    public void OnClic()
    {
        SaveManager.AddScore(10000);
    }
}
