namespace Model
{
    /// <summary>
    /// The current language, which MultilanguageStrings and MultilanguageSounds read.
    /// </summary>
    public static class MultilanguageManager
    {
        public const string DEFAULT_LANGUAGE = "en";

        public static string language = DEFAULT_LANGUAGE;

        /// <summary>
        /// Null selects the default language, English.
        /// </summary>
        public static void Init(string language)
        {
            MultilanguageManager.language = language ?? DEFAULT_LANGUAGE;
        }
    }
}
