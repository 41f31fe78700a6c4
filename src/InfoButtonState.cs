/// <summary>
/// State of the collection info button; its name is the button's label.
/// </summary>
public enum InfoButtonState
{
    OK,
    UNLOCK,
    EQUIP,
    BUY
}
