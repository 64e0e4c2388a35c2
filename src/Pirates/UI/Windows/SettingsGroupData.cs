/*
 * Immutable pair of localization keys for one settings row, title and hint, set in the constructor
 * and read-only afterwards.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class SettingsGroupData
    {
        private string _titleKey;
        private string _hintKey;

        public SettingsGroupData (string title, string hint)
        {
            _titleKey = title;
            _hintKey = hint;
        }

        public string TitleKey
        {
            get { return _titleKey; }
        }

        public string HintKey
        {
            get { return _hintKey; }
        }
    }
}
