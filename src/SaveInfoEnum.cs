/// <summary>
/// Kinds of saved info; Souls is zero, the enum's default value.
/// </summary>
public enum SaveInfoEnum
{
    Souls,
    Shuriken,
    flowers
}
