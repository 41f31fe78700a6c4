/*
 * Moves a clickable head that bounces inside the camera view and splits when clicked. A click
 * while the owner is RUNNING spawns three smaller heads with one less Size and registers them with
 * the owner. It then fades the head out and destroys it. A head of Size 1 spawns nothing, so a
 * starting Size of 3 gives 1 + 3 + 9 = 13 heads to clear in all.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SplitMinigameHead : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private GameObject destroyFX;
    public int Size = 3;
    public Vector3 Direction;
    public float Speed = 20;

    /// <summary>
    /// Set on the first click so that a fading head can't split again or keep moving.
    /// </summary>
    bool dead;
    Camera m_camera;
    SplitMinigame m_owner;

    /// <summary>
    /// Clones are created from an already clicked head, so this resets them to alive and opaque
    /// black.
    /// </summary>
    void OnEnable()
    {
        dead = false;
        image.color = new Color(0, 0, 0, 1);
    }

    public void OnClic()
    {

        if (m_owner.State != MinigameState.RUNNING)
            return;

        if (dead == false)
        {
            dead = true;
            if (Size > 1)
            {
                for (int i = 0; i < 3; ++i)
                {
                    GameObject created = Instantiate(gameObject, transform.position, Quaternion.identity);
                    var createdScript = created.GetComponent<SplitMinigameHead>();
                    createdScript.Size = Size - 1;
                    // Each child gets a random unit direction in the xy plane.
                    createdScript.Direction = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0).normalized;
                    createdScript.transform.SetParent(transform.parent);
                    createdScript.transform.position = transform.position;
                    // The children start faster when the parent is smaller: Size 3 gives children
                    // a speed of 4.5 and Size 2 gives 5.5.
                    createdScript.Speed = 7.5f - Size;
                    createdScript.transform.localScale = transform.localScale * 0.8f;

                    m_owner.Register(createdScript);
                }
            }
            FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Hit");
            StartCoroutine(DestroyCoroutine());
        }
    }

    IEnumerator DestroyCoroutine()
    {
        // The destroy effect scales with the head, at 140 times its local scale.
        destroyFX.transform.localScale = this.transform.localScale * 140;
        destroyFX.SetActive(true);
        var wait = new WaitForEndOfFrame();
        // i rises by 4 times deltaTime each frame, so the fade from black to transparent white
        // takes about 0.25 seconds.
        for (float i = 0; i < 1f; i += Time.deltaTime * 4f)
        {
            image.color = new Color(i, i, i, 1 - i);
            yield return wait;
        }
        image.color = new Color(1, 1, 1, 0);
        // The object stays for another 0.75 seconds before it is destroyed, and only then does the
        // owner count it as gone.
        yield return new WaitForSeconds(0.75f);
        Destroy(this.gameObject);
    }
    public void Update()
    {
        if (dead)
            return;

        // Speed drops by 4 per second down to a floor of 6 - Size, for example 4 for Size 2 and 5
        // for Size 1.
        Speed = Mathf.Max(Speed - (Time.deltaTime * 4), 6 - Size);

        Vector3 position = transform.position + (Time.deltaTime * Direction * Speed);
        Vector2 vpPos = m_camera.WorldToViewportPoint(position);
        // Larger heads bounce further from the edges: Size 3 keeps the next position within 0.3 to
        // 0.7 of the viewport on each axis.
        if (vpPos.x < (Size / 10f) || vpPos.x > 1f - Size / 10f)
        {
            Direction.x *= -1;
            // After the reversal the head is pushed back by twice the frame step.
            position.x += Direction.x * Time.deltaTime * Speed * 2;
        }

        if (vpPos.y < (Size / 10f) || vpPos.y > 1f - Size / 10f)
        {
            Direction.y *= -1;
            position.y += Direction.y * Time.deltaTime * Speed * 2;
        }

        transform.position = position;
    }

    public void SetOwner(SplitMinigame owner, Camera camera)
    {
        this.m_owner = owner;
        this.m_camera = camera;
    }
}
