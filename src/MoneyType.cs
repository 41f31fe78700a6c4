/// <summary>
/// Currencies; Score is an alias of Souls and has the same value.
/// </summary>
public enum MoneyType
{
    Souls,
    Flower,
    Facebook,
    Real,
    Score = Souls
}
