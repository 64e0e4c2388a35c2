/*
 * Immutable key and text pair: both values are fixed by the constructor and exposed only through
 * read-only properties.
 */
namespace Pirates.UI.Entity
{

    /// <summary>
    /// Класс пара ключ значение
    /// </summary>
    public class KeyText
    {
        private string _key;

        private string _text;

        /// <summary>
        /// There are no null checks, so either value may be null.
        /// </summary>
        public KeyText(string key, string text)
        {
            _key = key;
            _text = text;
        }

        public string Key
        {
            get { return _key; }
        }

        public string Text
        {
            get { return _text; }
        }
    }
}
