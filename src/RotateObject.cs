/*
 * Spins the object each frame by rotation degrees per second on each axis, in world or local space
 * as worldSpace selects.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public Vector3 rotation;
    public bool worldSpace;

    private Transform trsf;
    
    void Awake()
    {
        trsf = transform;
    }
    
    void Update()
    {
        if (worldSpace == true)
        {
            trsf.Rotate(rotation * Time.deltaTime, Space.World);
        }
        else
        {
            trsf.Rotate(rotation * Time.deltaTime, Space.Self);
        }
    }
}
