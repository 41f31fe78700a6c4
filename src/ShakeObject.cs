/*
 * Offsets the local position each frame by Perlin noise on each axis, mapped from 0..1 to -1..1
 * and scaled by the amplitude. The offset is applied around either a start position saved on
 * enable or the reference transform's local position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShakeObject : MonoBehaviour
{
    [SerializeField] private float time;
    [SerializeField] private Vector3 amplitudes;
    [SerializeField] private Vector3 frequencies;
    [SerializeField] private Vector3 seeds;
    [SerializeField] private Transform refTransform;


    Transform trsf;
    Vector3 startPosition;

    private void Awake()
    {
        trsf = transform;
    }

    void OnEnable ()
	{
        if (refTransform == null)
        {
            startPosition = trsf.localPosition;
        }
	}
	
	void Update ()
	{
        Vector3 shake;
        // For example, noise of 0.75 with amplitude 2 gives (1.5 - 1) * 2 = 1.
        shake.x = (Mathf.PerlinNoise(this.time * frequencies.x, this.seeds.x) * 2 - 1) * amplitudes.x;
        shake.y = (Mathf.PerlinNoise(this.time * frequencies.y, this.seeds.y) * 2 - 1) * amplitudes.y;
        shake.z = (Mathf.PerlinNoise(this.time * frequencies.z, this.seeds.z) * 2 - 1) * amplitudes.z;

        if (refTransform == null)
        {
            trsf.localPosition = startPosition + shake;
        }
        else
        {
            trsf.localPosition = refTransform.localPosition + shake;
        }
    }
}
