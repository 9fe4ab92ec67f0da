/*
 * Loads a JSON text asset from a Resources path, parses it into a GeneralJsonFrame of T, and
 * exposes its name, version and elements.
 */
using UnityEngine;

namespace Helpers
{
    public class GameJSON<T>
    {
        private TextAsset dataText;
        private GeneralJsonFrame<T> json;

        public GameJSON(string path)
        {
            // Resources.Load takes paths without the extension, so ".json" is removed; for
            // example, "data/levels.json" becomes "data/levels".
            path = path.Replace(".json", string.Empty);
            dataText = Resources.Load(path) as TextAsset;

            // If no TextAsset exists at the path, dataText is null and reading its text throws
            // here.
            json = JsonUtility.FromJson<GeneralJsonFrame<T>>(dataText.text);
        }

        public void print()
        {
            Debug.Log(dataText.ToString());
        }

        public string getName()
        {
            return json.name;
        }

        public string getVersion()
        {
            return json.version;
        }

        public T[] getElements()
        {
            return json.elements;
        }

        public T getElement(int index)
        {
            return json.elements[index];
        }
    }
}
