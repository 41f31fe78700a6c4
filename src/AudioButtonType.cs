/// <summary>
/// Two values, MUSIC and SOUNDS, for which audio an audio button is for.
/// </summary>
public enum AudioButtonType
{
    MUSIC,
    SOUNDS
}
