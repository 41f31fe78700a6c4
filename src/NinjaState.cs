/// <summary>
/// States of the ninja's movement, with Normal as the default value zero.
/// </summary>
public enum NinjaState
{
    Normal,
    Hidden,
    Dashing,
    Sliding
}
