/// <summary>
/// Two collection groups (FX and AURA) with the values 0 and 1.
/// </summary>
public enum FxCollectionGroup
{
    FX,
    AURA
}
