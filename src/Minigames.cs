/// <summary>
/// One value per minigame scene, named as the scene that GiantSkeleton loads.
/// </summary>
public enum Minigames
{
    Order,
    SafeZone,
    Slide,
    Spam,
    Split,
    Throw
}
