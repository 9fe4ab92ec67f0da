/*
 * Init replaces the table with a fresh one that holds only the entries whose language equals
 * MultilanguageManager.language at the moment of the call, so a later change of language takes
 * effect only after Init runs again.
 */
using System;
using System.Collections.Generic;
using Helpers;

namespace Model
{
    /// <summary>
    /// The texts of the current language by key, from Resources/strings.json.
    /// </summary>
    public static class MultilanguageStrings
    {
        public static Dictionary<string, string> strings = new Dictionary<string, string>();

        public static void Init()
        {
            strings = new Dictionary<string, string>();
            foreach (Entry entry in new GameJSON<Entry>("strings.json").getElements())
            {
                if (entry.language == MultilanguageManager.language)
                {
                    // When the same key appears twice for one language, the later entry's text
                    // wins.
                    strings[entry.key] = entry.text;
                }
            }
        }

        [Serializable]
        public class Entry
        {
            public string key;
            public string language;
            public string text;
        }
    }
}
