using UnityEngine;

/// <summary>
/// Kunai projectile behaviour
/// Launch by Ninja
/// </summary>
public class NinjaKunai : MonoBehaviour {

    /// <summary>
    /// Direction of the kunai
    /// </summary>
    public Vector3 Direction;
    /// <summary>
    /// Move speed
    /// </summary>
    public float Speed;

    /// <summary>
    /// Visual of the Kunai
    /// </summary>
    [Header("Visual")]
    public SpriteRenderer Visual;
    
    /// <summary>
    /// Stop the Kunai after a given distance
    /// </summary>
    private float m_distanceTraveled;
    /// <summary>
    /// Origin of the kunai
    /// </summary>
    private Ninja m_owner;

    /// <summary>
    /// Current camera
    /// Use to clamp into camera
    /// </summary>
    private Camera m_mainCamera;

    /// <summary>
    /// Called when the kunai is created. Apply visual, set direction and owner
    /// </summary>
    /// <param name="owner">creator</param>
    /// <param name="direction">move direction, already normalized</param>
    public void Initialise(Ninja owner, Vector3 direction)
    {
        // The sprite follows the thrower's current skin.
        Visual.sprite = owner.Visual.Skin.Shuriken;

        m_distanceTraveled = 0;
        Direction =  direction;
        m_owner = owner;
        m_mainCamera = Camera.main;
    }
    public void Advance(float dt)
    {
        m_distanceTraveled += Speed * dt;
        // The position is measured from the owner's current position, so the kunai moves with the
        // ninja.
        transform.position = m_owner.transform.position + (m_distanceTraveled * Direction);
        var viewportPosition = m_mainCamera.WorldToViewportPoint(transform.position);
        // Leaving the viewport counts as a miss, which ends the combo.
        if(viewportPosition.x < 0 || viewportPosition.y < 0 || viewportPosition.x > 1 || viewportPosition.y > 1)
        {
            m_owner.OnFailKunai();
            Destroy();
        }
    }

    /// <summary>
    /// Check if the kunai hit an enemy
    /// If yes, notify the enemy
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        var baseEnemy = other.GetComponent<BaseEnemy>();
        if (baseEnemy != null)
        {
            // The kunai is removed only when the enemy reports the hit as taken. Otherwise it
            // keeps flying.
            if(baseEnemy.KunaiHit(m_owner, this))
            {
                Destroy();
            }
        }
    }

    /// <summary>
    /// Destroy the kunai
    /// </summary>
    public void Destroy()
    {
        // The owner deactivates the kunai and removes it from its list.
        m_owner.destroyKunai(this);
    }


}
