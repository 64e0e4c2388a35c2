using Common.Utilities;
using Pirates.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// Top-level hero window with four tabs: items, sets, bonuses and skills, with an unread bubble
    /// per tab.
    /// </summary>
    public class HeroWindowView : BaseWindowView, IDisposable
    {
        #region Private members

        private readonly OneListener<int> _changeTab = new OneListener<int>();

        private int _tabIndex = -1;

        private bool _active;

        #endregion

        #region Editor properties

        [SerializeField]
        private TextOverride _windowTitleText;

        [SerializeField]
        private Toggle[] _toggles;

        [SerializeField]
        private HeroBaseView _itemsView;

        [SerializeField]
        private HeroBaseView _setsView;

        [SerializeField]
        private HeroBaseView _bonusesView;

        [SerializeField]
        private HeroBaseView _skillsView;

        [SerializeField]
        private int _defaultTabIndex;

        [SerializeField]
        private Text _heroTabText;

        [SerializeField]
        private Text _setsTabText;

        [SerializeField]
        private Text _bonusesTabText;

        [SerializeField]
        private Text _skillsTabText;

        [SerializeField]
        private List<NotificationBubbleComponentView> _bubbles;

        #endregion

        #region Public / Outside christ(new) delegates

        public event Action<int> OnChangeTab
        {
            add
            {
                _changeTab.Add(value);
            }
            remove
            {
                _changeTab.Remove(value);
            }
        }

        #endregion

        #region Unity methods

        protected override void OnEnable()
        {
            base.OnEnable();
            _active = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _active = false;

            // Turning the chosen tab off on hide lets the next open switch a tab on and raise a
            // change again.
            DisableToggle();
        }

        #endregion

        #region Public members

        public HeroBaseView ItemsView
        {
            get
            {
                return _itemsView;
            }
        }

        public HeroBaseView SetsView
        {
            get
            {
                return _setsView;
            }
        }

        public HeroBaseView BonusesView
        {
            get
            {
                return _bonusesView;
            }
        }

        public HeroBaseView SkillsView
        {
            get
            {
                return _skillsView;
            }
        }

        public int TabIndex
        {
            get
            {
                return _tabIndex;
            }

            set
            {
                // Unlike the skill view, the index is not stored here; it is set only when
                // ChangeTabIndex sees the toggle on.
                if (value < 0 || value > _toggles.Length - 1)
                {
                    Common.Utilities.Logger.LogException(new System.IndexOutOfRangeException());
                    return;
                }

                Toggle toggle = _toggles.ElementAt(value);

                if (toggle != null)
                {
                    toggle.isOn = true;
                }
            }
        }

        public int DefaultTabIndex
        {
            get
            {
                return _defaultTabIndex;
            }
        }

        public string Title
        {
            get
            {
                if (_windowTitleText != null)
                {
                    return _windowTitleText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_windowTitleText != null)
                {
                    _windowTitleText.text = value;
                }
            }
        }

        #region Tabs names
        public string HeroTabText
        {
            get
            {
                if (_heroTabText != null)
                {
                    return _heroTabText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_heroTabText != null)
                {
                    _heroTabText.text = value;
                }
            }
        }

        public string SetsTabText
        {
            get
            {
                if (_setsTabText != null)
                {
                    return _setsTabText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_setsTabText != null)
                {
                    _setsTabText.text = value;
                }
            }
        }

        public string BonusesTabText
        {
            get
            {
                if (_bonusesTabText != null)
                {
                    return _bonusesTabText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_bonusesTabText != null)
                {
                    _bonusesTabText.text = value;
                }
            }
        }

        public string SkillsTabText
        {
            get
            {
                if (_skillsTabText != null)
                {
                    return _skillsTabText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_skillsTabText != null)
                {
                    _skillsTabText.text = value;
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Raises a tab change only when this index is the toggle that is now on and differs from
        /// the last one, so repeat calls and off events do nothing.
        /// </summary>
        public void ChangeTabIndex(int index)
        {
            if (!_active)
            {
                return;
            }

            // Throws if none or more than one toggle is on, so the toggles must share a group with
            // one always on.
            Toggle toggle = _toggles.Single(x => x.isOn);

            int changeIndex = _toggles.ToList().IndexOf(toggle);

            if (index == changeIndex && index != _tabIndex)
            {
                _tabIndex = index;
                _changeTab.Invoke(_tabIndex);
            }
        }

        /// <summary>
        /// Index picks a bubble by list position; an index past the list is ignored.
        /// </summary>
        public void UpdateUreadCount(int value, int index)
        {
            NotificationBubbleComponentView bubble = _bubbles.ElementAtOrDefault(index);

            if (bubble != null)
            {
                bubble.Visible = value > 0;
                bubble.SetValue = value;
            }
        }

        public void Dispose()
        {
            _tabIndex = -1;
        }

        #endregion

        #region Private methods

        private void DisableToggle()
        {
            if (_tabIndex < 0 || _tabIndex >= _toggles.Count())
            {
                return;
            }

            Toggle toggle = _toggles.ElementAt(_tabIndex);

            if (toggle != null)
            {
                toggle.isOn = false;
            }
        }

        #endregion
    }
}
