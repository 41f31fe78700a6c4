/// <summary>
/// Kinds of wave; Normal has value zero and is the default.
/// </summary>
public enum WaveType
{
    Normal,
    KunaiTime
}
