
/// <summary>
/// Pairs a dashed-through collider with a countdown, in seconds, until it is struck; Ninja sets
/// distance/Speed, e.g. 60/300 = 0.2.
/// </summary>
public class NinjaCollisionInformation
{
    public iNinjaCollider Collider;
    public float Delay;

    public NinjaCollisionInformation(iNinjaCollider collider, float delay)
    {
        Collider = collider;
        Delay = delay;
    }
}
