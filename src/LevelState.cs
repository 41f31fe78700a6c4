/// <summary>
/// Phases a level can be in, from preparing and running to ending.
/// </summary>
public enum LevelState
{
    PREPARE,
    RUNNING,
    WaveChange,
    S_REACH_END,
    PENTACLE_FAILED,
    ENDING
}
