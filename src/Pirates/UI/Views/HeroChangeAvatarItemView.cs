/*
 * Shows one selectable avatar as a toggle with an image and reports its unit id when the toggle
 * turns on. The toggle listener is attached in OnEnable and removed in OnDisable, so clicks are
 * only reported while the object is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class HeroChangeAvatarItemView : MonoBehaviour
    {
        [SerializeField]
        private int _id;
        public event Action<int> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Toggle _button;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public bool Selected
        {
            get { return _button == null ? false : _button.isOn; }
            set
            {
                // Writing isOn raises the toggle's onValueChanged when the value changes, so
                // selecting an enabled item here also reaches OnClickHandler and fires OnClick.
                if (_button != null && _button.isOn != value)
                    _button.isOn = value;
            }
        }
        readonly OneListener<int> _onClick = new OneListener<int>();
        public Toggle Button
        {
            get { return _button; }
            set { _button = value; }
        }
        public AsyncSprite Image
        {
            set { if (_image != null) _image.SetSprite(value); }
        }

        private void OnEnable()
        {
            if (_button != null)
                _button.onValueChanged.AddListener(OnClickHandler);
        }

        private void OnDisable()
        {
            // RemoveAllListeners clears every listener on the toggle, not only the one added in
            // OnEnable.
            if (_button != null)
                _button.onValueChanged.RemoveAllListeners();
        }

        public void SetData(HeroChangeAvatarItemEntity data)
        {
            Id = data.Id;
            Selected = data.Selected;
            Image = data.Image;
        }

        public void Dispose()
        {
        }

        private void OnClickHandler(bool value)
        {
            // Turning the toggle off is ignored; only the switch to on reports the id.
            if (_button != null && value)
                _onClick.Invoke(_id);
        }
    }
}
