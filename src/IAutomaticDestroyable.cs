/// <summary>
/// A script that keeps its AutomaticDestroy object alive while IsAlive is true.
/// </summary>
public interface IAutomaticDestroyable
{
    bool IsAlive();
}
