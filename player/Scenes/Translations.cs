/*
 * Turns a JSON object that maps each language code to a set of key-and-text pairs into one
 * Encyclopedia per language, with every entry of that language on a single page named Game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// TranslationBase's dictionaries, which the scene held, from Data/translations.json beside
        /// the game's code: one page of key and text a language.
        /// </summary>
        private static List<Encyclopedia> Translations()
        {
            // A missing file or invalid JSON throws here, before any dictionary is built; for
            // example, {"fr": {"a": "b"}} gives one language with one definition.
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "translations.json"));
            List<Encyclopedia> encyclopedias = new List<Encyclopedia>();
            foreach (KeyValuePair<string, Dictionary<string, string>> language in JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(json))
            {
                Encyclopedia encyclopedia = new Encyclopedia(language.Key);
                EncyclopediaPages page = encyclopedia.TryAddPage("Game");
                foreach (KeyValuePair<string, string> definition in language.Value)
                {
                    page.Add(new Definition(definition.Key, definition.Value, "", ""));
                }
                encyclopedias.Add(encyclopedia);
            }
            return encyclopedias;
        }
    }
}
