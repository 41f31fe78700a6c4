/// <summary>
/// Saved as an int; a merge keeps the greater value, so the order is Lock, Collectable, Collected.
/// </summary>
public enum AchievementStats
{
    Lock,
    Collectable,
    Collected
}
