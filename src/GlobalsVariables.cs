/// <summary>
/// Static values that any script can reach through the class name.
/// </summary>
public class GlobalsVariables
{
    public static bool NeedShield = false;
    public static float NextAdTime = 0;
    public static string PurchaseString;
}
