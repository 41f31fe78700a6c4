/// <summary>
/// Something the ninja can strike or bump into while dashing: an enemy, a spear or a decor.
/// </summary>
public interface iNinjaCollider
{
    bool IsDecor();
    bool IsPredashed();
    void OnCollid(Ninja ninja);
    void OnPreDashCollid(Ninja ninja, bool predash);
    void OnStrike(Ninja ninja);
}
