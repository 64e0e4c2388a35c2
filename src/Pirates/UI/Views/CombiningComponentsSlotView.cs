/*
 * One combine slot: SetData copies a CombiningSlotEntity into button state, icon, background and
 * lock overlay, and Dispose returns them to blank values. The Button component and its animator
 * are toggled separately, so a slot can be drawn without reacting to clicks; when the button is
 * on, a click reports the slot's Id and Level to OnItemClik subscribers. Property setters skip
 * missing UI references.
 */
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CombiningComponentsSlotView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private Button _button;
        
        [SerializeField]
        private GameObject _goEmpty = null;

        [SerializeField]
        private GroupSwitcher _lineGroupSwitcher = null;

        [SerializeField]
        private GameObject _goActiveBackground = null;

        /// <summary>
        /// Subscribers of OnItemClik; invoked with the stored Id and Level.
        /// </summary>
        private readonly OneListener<int, int> _onItemClik = new OneListener<int, int>();

        public event Action<int, int> OnItemClik
        {
            add { _onItemClik.Add(value); }
            remove { _onItemClik.Remove(value); }
        }

        #region MonoBehaviour

        /// <summary>
        /// The click listener is attached only while enabled, matching its removal in OnDisable.
        /// </summary>
        protected void OnEnable()
        {
            if (_button != null)
                _button.onClick.AddListener(OnItemClick);
        }

        protected void OnDisable()
        {
            if (_button != null)
                _button.onClick.RemoveListener(OnItemClick);
        }

        #endregion

        public void SetData(CombiningSlotEntity data)
        {
            Id = data.Id;
            Level = data.Level;
            ShowIcon = data.ShowIcon;
            IconSprite = data.IconSprite;
            BackgroundSprite = data.BackgroundSprite;
            EnableButton = data.EnableButton;
            EnableAnimator = data.EnableAnimator;
            IsLocked = data.IsLocked;

            // Locked or empty slots switch the ShaderSwitcher of each object in the line group's
            // active set with true; filled slots switch it with false.
            if (_lineGroupSwitcher != null)
            {
                var goActiveList = _lineGroupSwitcher.GroupActive;
                foreach (var item in goActiveList)
                {
                    item.GetComponent<ShaderSwitcher>().Switch(data.IsLocked || data.IsEmpty);
                }
            }

            // The highlight background follows IsSelected, which the mediator sets for filled
            // slots and for a combinable result slot.
            _goActiveBackground.SetActive(data.IsSelected);
        }

        public void Dispose()
        {
            // Dispose leaves the shader switch and the highlight background as they are; the next
            // SetData sets both.
            Id = -1;
            Level = -1;
            ShowIcon = false;
            IconSprite = null;
            BackgroundSprite = null;
            EnableButton = false;
            EnableAnimator = false;
            IsLocked = false;
        }

        #region properties

        public int Id { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// Toggles the Button component's enabled flag; with it off, the click listener is not
        /// called.
        /// </summary>
        public bool EnableButton
        {
            get { return _button != null && _button.enabled; }
            set
            {
                if (_button != null)
                    _button.enabled = value;
            }
        }

        /// <summary>
        /// Both the button and its animator must be present for the animator to be switched.
        /// </summary>
        public bool EnableAnimator
        {
            get { return _button != null && _button.animator != null && _button.animator.enabled; }
            set
            {
                if(_button != null && _button.animator != null)
                    _button.animator.enabled = value;
            }
        }

        public bool ShowIcon
        {
            get { return _icon != null && _icon.gameObject.activeSelf; }
            set
            {
                if(_icon != null)
                    _icon.gameObject.SetActive(value);
            }
        }

        public AsyncSprite IconSprite
        {
            set
            {
                if (_icon != null)
                    _icon.SetSprite(value);
            }
        }

        public AsyncSprite BackgroundSprite
        {
            set
            {
                if(_background != null)
                    _background.SetSprite(value);
            }
        }

        /// <summary>
        /// Write-only; true shows the _goEmpty object over the slot.
        /// </summary>
        public bool IsLocked
        {
            set
            {
                if(_goEmpty != null)
                    _goEmpty.SetActive(value);
            }
        }
        #endregion

        #region handlers

        private void OnItemClick()
        {
            _onItemClik.Invoke(Id, Level);
        }
        #endregion
    }
}
