namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// One raw value list entry, "value|text": UseValue is what the parameter is set to and
    /// compared with, DisplayValue the text to translate. Without '|' both are the whole entry.
    /// </summary>
    public class Untranslated
    {
        public string UseValue { get; private set; }
        public string DisplayValue { get; private set; }

        public Untranslated(string item)
        {
            int separator = item.IndexOf('|');
            UseValue = separator < 0 ? item : item.Substring(0, separator);
            DisplayValue = separator < 0 ? item : item.Substring(separator + 1);
        }
    }
}
