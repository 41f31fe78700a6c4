/*
 * Stores a serialized sorting layer ID and sorting order, each with a flag choosing whether it is
 * used. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ApplySortingLayer : MonoBehaviour {

    [SerializeField]
    private bool m_applySortingLayer;
    [SerializeField]
    private int m_sortingLayerID = 0;
    [SerializeField]
    private bool m_applySortingOrder;
    [SerializeField]
    private int m_sortingOrder = 0;
}
