/*
 * Wraps a UI Text label: ShowText writes a message into it when the label is assigned, and TEXTT
 * reads the label back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI
{
    public class NotificationText : MonoBehaviour
    {
        [SerializeField]
        private Text _label;

        public string TEXTT { get { return _label.text; } }

        public void ShowText(string notification)
        {
            if(_label != null)
            {
                _label.text = notification;
            }
        }
    }
}
