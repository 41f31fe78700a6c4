/// <summary>
/// Kind of level; Classic is the default.
/// </summary>
public enum LevelType
{
    Classic,
    Story,
    Endless,
    Pentacle,
    Boss,
    Tuto,
    Debug
}
