/*
 * Fills 90 public static string fields with their own names when the type is first used, so each
 * leaderboard id equals its field name and can be found by that name through reflection.
 */
using System.Reflection;

/// <summary>
/// Leaderboard ids of the 90 story levels, looked up by field name through reflection; each id is
/// its field's name.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// The names run from leaderboard_level_01 to leaderboard_level_90 with two digits each; every
    /// field must stay public, since GetFields() with no arguments only returns public fields.
    /// </summary>
    public static string
        leaderboard_level_01, leaderboard_level_02, leaderboard_level_03, leaderboard_level_04, leaderboard_level_05, leaderboard_level_06,
        leaderboard_level_07, leaderboard_level_08, leaderboard_level_09, leaderboard_level_10, leaderboard_level_11, leaderboard_level_12,
        leaderboard_level_13, leaderboard_level_14, leaderboard_level_15, leaderboard_level_16, leaderboard_level_17, leaderboard_level_18,
        leaderboard_level_19, leaderboard_level_20, leaderboard_level_21, leaderboard_level_22, leaderboard_level_23, leaderboard_level_24,
        leaderboard_level_25, leaderboard_level_26, leaderboard_level_27, leaderboard_level_28, leaderboard_level_29, leaderboard_level_30,
        leaderboard_level_31, leaderboard_level_32, leaderboard_level_33, leaderboard_level_34, leaderboard_level_35, leaderboard_level_36,
        leaderboard_level_37, leaderboard_level_38, leaderboard_level_39, leaderboard_level_40, leaderboard_level_41, leaderboard_level_42,
        leaderboard_level_43, leaderboard_level_44, leaderboard_level_45, leaderboard_level_46, leaderboard_level_47, leaderboard_level_48,
        leaderboard_level_49, leaderboard_level_50, leaderboard_level_51, leaderboard_level_52, leaderboard_level_53, leaderboard_level_54,
        leaderboard_level_55, leaderboard_level_56, leaderboard_level_57, leaderboard_level_58, leaderboard_level_59, leaderboard_level_60,
        leaderboard_level_61, leaderboard_level_62, leaderboard_level_63, leaderboard_level_64, leaderboard_level_65, leaderboard_level_66,
        leaderboard_level_67, leaderboard_level_68, leaderboard_level_69, leaderboard_level_70, leaderboard_level_71, leaderboard_level_72,
        leaderboard_level_73, leaderboard_level_74, leaderboard_level_75, leaderboard_level_76, leaderboard_level_77, leaderboard_level_78,
        leaderboard_level_79, leaderboard_level_80, leaderboard_level_81, leaderboard_level_82, leaderboard_level_83, leaderboard_level_84,
        leaderboard_level_85, leaderboard_level_86, leaderboard_level_87, leaderboard_level_88, leaderboard_level_89, leaderboard_level_90;

    /// <summary>
    /// An explicit static constructor runs once, before the first access to any field, so no caller
    /// sees a null id.
    /// </summary>
    static GPGSIds()
    {
        // SetValue with a null target works because every field is static, so leaderboard_level_07
        // becomes the string leaderboard_level_07, and any public field added here gets its own
        // name as its value too.
        foreach (FieldInfo field in typeof(GPGSIds).GetFields())
            field.SetValue(null, field.Name);
    }
}
