/*
 * One time option in the storm window: it wraps a Toggle and its Text label and exposes the toggle
 * state and the label text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    [ExecuteInEditMode]
    public class MapStormSelectTimePlaceholderView : MonoBehaviour 
    {
        [SerializeField] private Text _label;
        [SerializeField] private Toggle _toggle;
        
        /// <summary>
        /// ExecuteInEditMode makes this run in the editor as well as at play time.
        /// </summary>
        private void Awake ()
        {
            UIUtils.FindAndSet(ref _label, this.gameObject);
            UIUtils.FindAndSet(ref _toggle, this.gameObject);
        }
        
        public bool Selected
        {
            get { return _toggle.isOn; }
            set { _toggle.isOn = value; }
        }

        public string Label
        {
            get { return _label.text; }
            set { _label.text = value; }
        }
    }
}
