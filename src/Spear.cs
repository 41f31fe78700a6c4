/*
 * Lancer spear collider that works with Enemy_Lancer to decide which side strikes first. A predash
 * on the spear tells the owner its weapon strikes first. A real collision hits the ninja, makes
 * the owner invulnerable for 0.5 s and plays its strike. Once the owner reports its own predash,
 * or is dead, the spear ignores contacts.
 */
using UnityEngine;

public class Spear : MonoBehaviour, iNinjaCollider
{
    public Enemy_Lancer Owner;
    public float        RotationSpeed;
    public Transform    RotationRoot;

    private bool        m_ownertrikeFirst;
    private bool        m_predashed;

    public void OnCollid(Ninja ninja)
    {
        if (m_ownertrikeFirst || Owner.IsDead()) return;
        OnStrike(ninja);
        Owner.WeaponStrikeFirst(false);
    }

    public bool IsDecor()
    {
        return false;
    }

    public void Advance(float dt)
    {
        if (RotationSpeed > 0 && RotationRoot != null)
        {
            // Adds RotationSpeed times dt degrees around Z on each update. For example, 90 per
            // second over 0.5 s adds 45 degrees.
            RotationRoot.rotation = Quaternion.Euler(RotationRoot.rotation.eulerAngles + new Vector3(0, 0, RotationSpeed * dt));
        }
    }

    public void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (m_ownertrikeFirst || Owner.IsDead()) return;
        Owner.WeaponStrikeFirst(predash);
        m_predashed = predash;
    }

    public bool IsPredashed()
    {
        // Counts as predashed if either side has predashed or the owner is dead.
        return m_predashed || m_ownertrikeFirst || Owner.IsDead();
    }

    public void OnStrike(Ninja ninja)
    {
        ninja.OnHit();
        m_predashed = false;
        Owner.WeaponStrikeFirst(false);
        Owner.SetInvulnerable(0.5f);
        Owner.PlayStrike();
    }

    public void OnOwnerPredash(bool predashed)
    {
        m_ownertrikeFirst = predashed;
    }
}
