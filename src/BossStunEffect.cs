/*
 * Animates a ring of stars. On enable each star scales in from zero over half a second, and every
 * frame the root spins around its local Z axis. Each star gets its own Z rotation, offset by 45
 * degrees per index. Close scales the stars out and then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class BossStunEffect : MonoBehaviour {

    [SerializeField]
    private Transform starsRootTransform;
    [SerializeField]
    private Transform[] starTransforms;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private float secondaryRotationSpeed;

    private bool closing;

    [SerializeField]
    private float waitBeforeClose = 0.5f;

    private Vector3 forward = new Vector3(0, 0, 1);

    private void OnEnable()
    {
        for(int i = 0; i < starTransforms.Length; i++)
        {
            starTransforms[i].localScale = new Vector3(0,0,0);
            TweenScale.AddTween(starTransforms[i].gameObject, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.5f);
        }
    }

    public void Close()
    {
        for(int i = 0; i < starTransforms.Length; i++)
        {
            TweenScale.AddTween(starTransforms[i].gameObject, new Vector3(1, 1, 1), new Vector3(0, 0, 0), 0.5f);
        }

        // Coroutines cannot start on an inactive object, so the delayed deactivation is scheduled
        // only when the object is active.
        if(gameObject.activeSelf)
        {
            StartCoroutine(CloseCoroutine());
        }
    }

    IEnumerator CloseCoroutine()
    {
        yield return new WaitForSeconds(waitBeforeClose);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        starsRootTransform.Rotate(forward * rotationSpeed * Time.deltaTime, Space.Self);

        for (int i = 0; i < starTransforms.Length; i++)
        {
            // Assigns a world rotation computed from Time.time, so the stars' own spin does not
            // follow the root's rotation.
            starTransforms[i].rotation = Quaternion.Euler(0, 0, secondaryRotationSpeed * Time.time + i * 45f);
        }
    }
}
