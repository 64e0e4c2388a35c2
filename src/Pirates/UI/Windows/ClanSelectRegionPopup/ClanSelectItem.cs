/*
 * One selectable row made of a toggle, a label and an icon that remembers a key and raises SELECT
 * with that key when its toggle turns on. Awake hooks the toggle, and SetContent fills the row and
 * joins it to a shared toggle group. IsOn reads and sets the toggle and reads as false when no
 * toggle is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Windows.ClanSelectRegionPopup
{
    public class ClanSelectItem : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle = null;
        [SerializeField] private Text _text = null;
        [SerializeField] private Image _icon = null;
        private string _key;

        #region Events
        public event Action<string> SELECT
        {
            add { _selectListener.Add(value); }
            remove { _selectListener.Remove(value); }
        }
        private OneListener<string> _selectListener = new OneListener<string>();
        #endregion
        private void Awake()
        {
            if(_toggle) _toggle.onValueChanged.AddListener(ClickHadler);
        }

        public void SetContent(string key, string name, AsyncSprite icon, ToggleGroup togglerGroup)
        {
            _key = key;
            if (_text) _text.text = name;
            // In a shared ToggleGroup, turning this toggle on switches the other toggles in the
            // group off.
            if (_toggle) _toggle.group = togglerGroup;
            AsyncImageUtils.SetSprite(_icon, icon);
        }

        public bool IsOn
        {
            get
            {
                return _toggle ? _toggle.isOn : false;
            }
            set
            {
                if (_toggle) _toggle.isOn = value;
            }
        }
        private void ClickHadler(bool value)
        {
            // Only the change to on raises SELECT, so the toggle that is switched off does not
            // also report a selection.
            if (value) _selectListener.Invoke(_key);
        }
    }
}
