/// <summary>
/// Three decor kinds (Smooth, Solid, Stopper) with the values 0 to 2, in that order.
/// </summary>
public enum DecorType
{
    Smooth,
    Solid,
    Stopper
}
