namespace Helpers
{
    /// <summary>
    /// Base of the PlayerPrefs storages: keeps the key their entries are saved under.
    /// </summary>
    public abstract class Storage
    {
        protected string key;

        public Storage(string key)
        {
            this.key = key;
        }
    }
}
