/*
 * Drives a throwable kunai: on enable it pops in with an eased scale tween, then pulses until
 * pressed and dragged far enough, which fixes its flight direction. Once thrown it moves and spins
 * each frame, destroying itself on leaving the viewport or after calling OnHit when near the
 * minigame's visual. Initialise must run before a drag, since the throw uses the camera and
 * minigame.
 */
using UnityEngine;
using System.Collections;

public class ThrowMinigameKunai : MonoBehaviour
{
    [HideInInspector]
    public int SpawnID;

    public ParticleSystem puff;

    Vector3 m_direction = Vector3.zero;

    bool m_threw = false;
    bool m_pressed = false;

    Camera m_camera;
    ThrowMinigame m_minigame;

    public void Initialise(ThrowMinigame minigame, Camera camera)
    {
        m_minigame = minigame;
        m_camera = camera;
    }

    private void OnEnable()
    {
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        Transform trsf = transform;
        trsf.localScale = new Vector3(0f, 0f, 0f);
        puff.Play();

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Progress rises 4 per second, so the tween lasts about a quarter second; smoothstep gives
        // t=0.5 at f=0.5.
        for (float f = 0f; f < 1f; f += Time.deltaTime * 4f)
        {
            float t = f * f * (3f - 2f * f);
            trsf.localScale = Vector3.one * t;

            yield return wait;
        }

        // The loop can stop just short of 1, so snap to full size.
        trsf.localScale = Vector3.one;
    }

    public void OnClic()
    {
        m_pressed = true;
    }

    void Update()
    {
        if (m_threw)
        {
            Vector3 player = m_camera.WorldToViewportPoint(m_minigame.Visual.transform.position);
            Vector3 kunai = m_camera.WorldToViewportPoint(transform.position);
            // Depth is dropped so the hit test compares only 2D viewport positions.
            kunai.z = 0f;
            player.z = 0f;

            if (kunai.x > 1f || kunai.x < 0f || kunai.y > 1f || kunai.y < 0f)
            {
                Destroy(gameObject);
                return;
            }

            if ((kunai - player).magnitude < 0.2f)
            {
                m_minigame.OnHit();

                Destroy(gameObject);
                return;
            }

            transform.position += m_direction * Time.deltaTime * 10f;
            transform.Rotate(new Vector3(0f, 0f, 200f), Space.Self);

            return;
        }

        if (m_pressed && InputManager.instance.Drag)
        {
            // The drag must exceed a tenth of the screen width, e.g. 108 pixels on a 1080-wide
            // screen.
            if (InputManager.instance.GetSlide().magnitude > Screen.width / 10f)
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/PLAYER/FOL_Player_ShurikenThrow", new Vector3());
                m_threw = true;
                m_direction = (m_camera.WorldToScreenPoint(InputManager.instance.MouseWorldPosition) - InputManager.instance.MousePressPosition).normalized;
            }
        }

        // While waiting, the scale pulses by up to 5%.
        float c = 1f + Mathf.Sin(Time.time * 15f) * 0.05f;
        transform.localScale = new Vector3(c, c, c);
    }
}
