/*
 * Gathers the player's settings in one pass: each setting takes its command-line value first, then
 * a non-empty environment variable, then the field's default.
 */
using System;
using UnityEngine;

namespace PhonePlayer
{
    /// <summary>
    /// The player's settings, from arguments (--data DIR, --seed N, --language NAME,
    /// --crosspromo URL, --scene NAME, --texture URL) or else the environment (GAME_DATA, GAME_SEED,
    /// GAME_LANGUAGE, GAME_CROSSPROMO_URL, GAME_SCENE, GAME_TEXTURE_URL).
    /// </summary>
    public class PlayerSettings
    {
        public string DataFolder = "data";
        public int Seed = 1;
        public SystemLanguage Language = SystemLanguage.English;
        public string CrossPromoUrl = "http://127.0.0.1:8765/crosspromo.json";
        public string FirstScene = GamePlayer.FirstScene;
        public string TextureUrl = "http://127.0.0.1:8765/texture.png";

        public static PlayerSettings Read(string[] args)
        {
            PlayerSettings settings = new PlayerSettings();
            settings.DataFolder = Value(args, "--data", "GAME_DATA") ?? settings.DataFolder;
            // The default goes through ToString and back, so int.Parse always gets text; a value
            // that isn't an integer makes it throw.
            settings.Seed = int.Parse(Value(args, "--seed", "GAME_SEED") ?? settings.Seed.ToString());
            // Case is ignored, so "french" and "French" give the same language; a name that is no
            // SystemLanguage member throws.
            settings.Language = Enum.Parse<SystemLanguage>(Value(args, "--language", "GAME_LANGUAGE") ?? settings.Language.ToString(), true);
            settings.CrossPromoUrl = Value(args, "--crosspromo", "GAME_CROSSPROMO_URL") ?? settings.CrossPromoUrl;
            settings.FirstScene = Value(args, "--scene", "GAME_SCENE") ?? settings.FirstScene;
            settings.TextureUrl = Value(args, "--texture", "GAME_TEXTURE_URL") ?? settings.TextureUrl;
            return settings;
        }

        private static string Value(string[] args, string flag, string variable)
        {
            // Only the first occurrence of the flag counts; a flag given as the last argument,
            // with nothing after it, falls back to the environment.
            int index = Array.IndexOf(args, flag);
            if (index >= 0 && index + 1 < args.Length)
            {
                return args[index + 1];
            }
            string value = Environment.GetEnvironmentVariable(variable);
            // An empty variable counts as unset, so the caller's ?? keeps the default.
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
