using System;
using System.Collections.Generic;
using Helpers;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// The voice clips of the current language by key, from Resources/sounds.json; each entry names the
    /// path of its clip under Resources.
    /// </summary>
    public static class MultilanguageSounds
    {
        public static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

        public static void Init()
        {
            sounds = new Dictionary<string, AudioClip>();
            foreach (Entry entry in new GameJSON<Entry>("sounds.json").getElements())
            {
                if (entry.language == MultilanguageManager.language)
                {
                    sounds[entry.key] = Resources.Load(entry.path) as AudioClip;
                }
            }
        }

        [Serializable]
        public class Entry
        {
            public string key;
            public string language;
            public string path;
        }
    }
}
