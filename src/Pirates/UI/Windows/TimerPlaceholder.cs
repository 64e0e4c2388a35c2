/*
 * Shows a title and a time in two optional Text labels through write-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class TimerPlaceholder : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _timeText;

        public string Time
        {
            set
            {
                if (_timeText)
                    _timeText.text = value;
            }
        }
        public string Title
        {
            set
            {
                if (_titleText)
                    _titleText.text = value;
                // Setting Title also clears the time label, so Time must be set after Title.
                Time = string.Empty;
            }
        }
    }
}
