using UnityEngine;

/// <summary>
/// Name splitting and screen shape checks shared by the menus and the levels.
/// </summary>
public static class NindashTools
{
    /// <summary>
    /// Splits a level scene name around its number: "Niveau0016_boss" gives "0016" first.
    /// </summary>
    public static readonly string[] LevelNameSplitters = { "Niveau", "_" };

    /// <summary>
    /// Splits a pattern object name around its number: "Pattern0012_Info" gives "0012" first.
    /// </summary>
    public static readonly string[] PatternNameSplitters = { "Pattern", "_Info" };

    /// <summary>
    /// A tablet-shaped screen: in portrait, a width of at least 0.7 times the height (4:3 is 0.75).
    /// </summary>
    public static bool IsIPad()
    {
        return Screen.width >= 0.7f * Screen.height;
    }

    /// <summary>
    /// A tall notched phone screen: a height of more than twice the width.
    /// </summary>
    public static bool IsIphoneX()
    {
        return Screen.height > 2 * Screen.width;
    }
}
