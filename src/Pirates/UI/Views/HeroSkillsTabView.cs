/*
 * Shows one skill tab from a HeroSkillsTabEntity: text, icon and a notification bubble whose count
 * decides whether it is visible. When its toggle turns on, OnToggleChange is raised with the
 * stored entity. The bubble is grayed while the tab is off. SetNullContent, also used by Dispose,
 * blanks everything and sets Index to -1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// ExecuteInEditMode makes OnEnable and OnDisable run in the editor too, so the bubble graying
    /// and the toggle listener also apply outside play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class HeroSkillsTabView : MonoBehaviour, IDisposable
    {
        #region Private members

        private readonly OneListener<Pirates.UI.Entity.HeroSkillsTabEntity> _onToggleChange = new OneListener<Pirates.UI.Entity.HeroSkillsTabEntity>();

        #endregion

        #region Editor properties

        [SerializeField]
        private Text _text;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Toggle _toggle;

        [SerializeField]
        private NotificationBubbleComponentView _bubble;

        #endregion

        #region Public / Outside christ(new) delegates

        public event Action<Entity.HeroSkillsTabEntity> OnToggleChange
        {
            add
            {
                _onToggleChange.Add(value);
            }
            remove
            {
                _onToggleChange.Remove(value);
            }
        }

        #endregion

        #region Private methods

        private void OnEnable()
        {
            // The bubble starts grayed whatever the toggle state, so a toggle that is already on
            // stays grayed until its value next changes.
            SetGrayscaleBubble(true);

            if (_toggle != null)
            {
                _toggle.onValueChanged.AddListener(OnValueChanged);
            }
        }

        private void OnDisable()
        {
            if (_toggle != null)
            {
                _toggle.onValueChanged.RemoveListener(OnValueChanged);
            }
        }

        /// <summary>
        /// The bubble is grayed when the toggle turns off and un-grayed when it turns on, but only
        /// turning on raises the event. Before SetData runs, the event carries a null entity.
        /// </summary>
        private void OnValueChanged(bool value)
        {
            SetGrayscaleBubble(!value);

            if (value)
            {
                _onToggleChange.Invoke(Data);
            }
        }

        private void SetGrayscaleBubble(bool value)
        {
            if (_bubble != null)
            {
                _bubble.GrayScale = value;
            }
        }

        #endregion

        #region Public methods

        public string Text
        {
            get
            {
                if (_text != null)
                {
                    return _text.text;
                }

                return string.Empty;
            }
            set
            {
                if (_text != null)
                {
                    _text.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only. Zero or a negative count hides the bubble but still passes the value to it.
        /// </summary>
        public int Count
        {
            set
            {
                if (_bubble != null)
                {
                    _bubble.Visible = value > 0;
                    _bubble.SetValue = value;
                }
            }
        }

        public Entity.HeroSkillsTabEntity Data { get; private set; }

        public int Index { get; private set; }

        public string Key { get; private set; }

        public AsyncSprite Icon
        {
            set
            {
                if (_icon != null)
                {
                    _icon.SetSprite(value);
                }
            }
        }

        public bool IsOn
        {
            get
            {
                if (_toggle != null)
                {
                    return _toggle.isOn;
                }

                return false;
            }
        }

        /// <summary>
        /// data must not be null, because its members are read before anything else. Data is stored
        /// last, after the labels are filled.
        /// </summary>
        public void SetData(Entity.HeroSkillsTabEntity data)
        {
            Index = data.Index;
            Icon = data.Icon;
            Text = data.Text;
            Count = data.Count;
            Key = data.Key;
            Data = data;
        }

        public void Dispose()
        {
            SetNullContent();
        }

        public void SetNullContent()
        {
            // -1 is the index that HeroSkillView's toggle handler ignores, so an emptied tab never
            // changes the stored tab index.
            Index = -1;
            Icon = null;
            Text = string.Empty;
            Count = 0;
            Key = string.Empty;
            Data = null;
        }

        #endregion
    }
}
