/*
 * Tweens Cursor over 0.2 s to the chosen step's x and z while keeping the cursor's own y. The
 * index must be within Steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldPreview : MonoBehaviour
{
    public GameObject Cursor;
    public List<GameObject> Steps;

    public void SetPanelIndex(int index)
    {
        Vector3 pos = Steps[index].transform.localPosition;
        pos.y = Cursor.transform.localPosition.y;
        TweenPosition.AddTween(Cursor, Cursor.transform.localPosition, pos, 0.2f);
    }
}
