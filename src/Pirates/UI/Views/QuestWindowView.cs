/*
 * The quest window with three tabs: usual, general and vip, at indices 0, 1 and 2. Initialize has
 * to run before SelectTab, because it fills the index-to-toggle map and registers the toggles with
 * the toggle group. OnToggleChange selects a tab and raises TOGGLE_CHANGE only when the index
 * differs from the last one it handled. SelectTab turns the toggle on and updates the tab views
 * without raising the event or recording the index. The view also fills its tab labels from
 * QuestWindowEntity and sets the per-tab count bubbles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.WindowsData;
using Injection;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class QuestWindowView : BaseWindowView
    {
        #region Inspector
        [SerializeField]
        private QuestUsualTabView _usualQuestsView;

        [SerializeField]
        private QuestGeneralTabView _generalQuestsView;

        [SerializeField]
        private QuestVipTabView _vipQuestsView;

        [SerializeField]
        private Toggle _usualTabToggle;

        [SerializeField]
        private Toggle _generalTabToggle;

        [SerializeField]
        private Toggle _vipTabToggle;

        [SerializeField]
        private ToggleGroup _toggleGroup;

        [SerializeField]
        private Text _regularQuest;

        [SerializeField]
        private Text _clanQuest;

        [SerializeField]
        private Text _vipQuest;

        [SerializeField]
        private NotificationBubbleComponentView[] _infoBubles;
        #endregion

        #region Private Fields
        private IInject _inject;

        /// <summary>
        /// -1 matches no tab, so the first OnToggleChange always goes through, whatever its index.
        /// </summary>
        private int _currentTabIndex = -1;

        private Dictionary<int, Toggle> _toggleCollection = new Dictionary<int, Toggle>();


        private readonly OneListener<int> _onToggleChange = new OneListener<int>();


        #endregion
        #region Proper

        public QuestUsualTabView UsualQuestsView { get { return _usualQuestsView; } }

        public QuestGeneralTabView GeneralQuestsView { get { return _generalQuestsView; } }

        public QuestVipTabView VipQuestsView { get { return _vipQuestsView; } }
        #endregion

        public event Action<int> TOGGLE_CHANGE
        {
            add { _onToggleChange.Add(value); }
            remove { _onToggleChange.Remove(value); }
        }

        /// <summary>
        /// Values match bubbles by position; the counter advances past null bubbles too, so values
        /// stay aligned. With 3 bubbles and values [2, 0], bubble 0 shows 2, bubble 1 is hidden
        /// with value 0, and bubble 2 is left unchanged.
        /// </summary>
        public void SetInfoBubblesData(int[] val)
        {
            if (_infoBubles.IsNullOrEmpty()) return;
            if (val == null)
            {
                foreach (var b in _infoBubles)
                {
                    if (!b)
                        continue;
                    b.Visible = false;
                }
            }
            var counter = 0;
            foreach (var b in _infoBubles)
            {
                if (!val.IsIndexInRange(counter))
                    break;
                if (b)
                {
                    var visible = val[counter] > 0;
                    b.Visible = visible;
                    b.SetValue = val[counter];
                }
                counter++;
            }
        }

        public void SetData(QuestWindowEntity data)
        {
            // A missing entity throws instead of leaving the labels blank.
            if (!data)
                throw new NullReferenceException("data.Entity is null");


            // _title is not declared here; it is written only when it is set.
            if (_title) _title.text = data.Title;
            if (_regularQuest) _regularQuest.text = data.QuestsRegular;
            if (_clanQuest) _clanQuest.text = data.QuestsClan;
            if (_vipQuest) _vipQuest.text = data.QuestsVip;
        }

        public void Initialize()
        {
            // Clearing first lets Initialize run again without Add throwing on duplicate keys.
            _toggleCollection.Clear();
            _toggleCollection.Add(0, _usualTabToggle);
            _toggleCollection.Add(1, _generalTabToggle);
            _toggleCollection.Add(2, _vipTabToggle);

            _toggleGroup.RegisterToggle(_usualTabToggle);
            _toggleGroup.RegisterToggle(_generalTabToggle);
            _toggleGroup.RegisterToggle(_vipTabToggle);
        }

        /// <summary>
        /// Stores the injector and then sets up the SwitchNotificationBubblesView on each tab
        /// toggle; a toggle without one is skipped. The private overload uses _inject, so this must
        /// run first.
        /// </summary>
        public void IninializeBubbleView(IInject inject)
        {
            _inject = inject;
            var component = _usualTabToggle.GetComponent<SwitchNotificationBubblesView>();
            IninializeBubbleView(component);
            component = _generalTabToggle.GetComponent<SwitchNotificationBubblesView>();
            IninializeBubbleView(component);
            component = _vipTabToggle.GetComponent<SwitchNotificationBubblesView>();
            IninializeBubbleView(component);
        }


        public void OnToggleChange(int tabIndex)
        {
            if (_currentTabIndex != tabIndex)
            {
                _currentTabIndex = tabIndex;
                SelectTabHandler(_currentTabIndex);
                _onToggleChange.Invoke(tabIndex);
            }
        }


        public void SelectTab(int index)
        {
            Toggle toggle;
            if (_toggleCollection.TryGetValue(index, out toggle))
            {
                toggle.isOn = true;
                SelectTabHandler(index);
            }
        }


        private void IninializeBubbleView(SwitchNotificationBubblesView component)
        {
            if (component)
            {
                // Injection comes before Initialize so the component has its dependencies when it
                // sets itself up.
                _inject.Inject(component);
                component.Initialize();
            }
        }


        /// <summary>
        /// An index of 0, 1 or 2 selects that tab's view and deselects the other two; any other
        /// index deselects all three.
        /// </summary>
        private void SelectTabHandler(int index)
        {
            if (_usualQuestsView)
                _usualQuestsView.IsSelected = index == 0;

            if (_generalQuestsView)
                _generalQuestsView.IsSelected = index == 1;

            if (_vipQuestsView)
                _vipQuestsView.IsSelected = index == 2;
        }
    }
}
