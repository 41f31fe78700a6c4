using UnityEngine;

/// <summary>
/// Device helpers.
/// </summary>
public static class RendaroTools
{
    /// <summary>
    /// The device language as one of the translation codes (fr, en, it, sp, ge, ch, jp, ru, pt);
    /// en for a language the game is not translated into.
    /// </summary>
    public static string LanguageCode()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French: return "fr";
            case SystemLanguage.Italian: return "it";
            case SystemLanguage.Spanish: return "sp";
            case SystemLanguage.German: return "ge";
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional: return "ch";
            case SystemLanguage.Japanese: return "jp";
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.Portuguese: return "pt";
            default: return "en";
        }
    }
}
