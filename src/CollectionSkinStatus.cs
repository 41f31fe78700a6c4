/// <summary>
/// Three skin states (LOCKED, UNLOCKABLE, UNLOCKED) with the values 0 to 2, in that order.
/// </summary>
public enum CollectionSkinStatus
{
    LOCKED,
    UNLOCKABLE,
    UNLOCKED
}
