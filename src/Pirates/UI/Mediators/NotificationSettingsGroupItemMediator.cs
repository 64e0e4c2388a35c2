/*
 * Binds one notification settings row view to a NotificationGroup. It turns the row's tab index
 * into a GroupMode and raises CHANGE_INDEX only when that mode differs from the last known one.
 * Mediate must run first, since the other methods use the view it stores. SetSettingsPosition
 * updates the known mode before moving the tab, so programmatic changes are not reported.
 */
using Pirates.UI.Windows;
using Pirates.Managers;
using System;
using Core;
using Injection;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class NotificationSettingsGroupItemMediator
    {
        [Inject]
        private LocalizationManager _localizationManager;

        private readonly OneListener<NotificationGroup, GroupMode> _changeIndex = new OneListener<NotificationGroup, GroupMode> ();

        private NotificationSettingsGroupItemView _view;
        private SettingsGroupData _groupData;
        private NotificationGroup _notificationGroup;
        private GroupMode _currentGroupMode;

        public event Action<NotificationGroup, GroupMode> CHANGE_INDEX
        {
            add { _changeIndex.Add (value); }
            remove { _changeIndex.Remove (value); }
        }

        public void Mediate (NotificationSettingsGroupItemView view, NotificationGroup group, SettingsGroupData data)
        {
            _view = view;
            // The view is reset to tab 0 before this mediator subscribes, so that reset is never
            // reported as a change.
            _view.Initialize ();
            _view.ToggleComponent.TabChangedEvent += OnIndexChange;

            _notificationGroup = group;
            _groupData = data;
        }

        private void OnIndexChange (int index)
        {
            // The tab index is cast directly, so tab N means the GroupMode whose numeric value is
            // N.
            var mode = (GroupMode)index;

            if (_currentGroupMode != mode)
            {
                _changeIndex.Invoke (_notificationGroup, mode);
                // Listeners are invoked before the stored mode is updated.
                _currentGroupMode = mode;
            }
        }

        public void Unmediate ()
        {
            _view.ToggleComponent.TabChangedEvent -= OnIndexChange;
            _view = null;
        }

        public void SetSettingsPosition (GroupMode value)
        {
            // Set before the tab index, so a change event raised by the next line sees an equal
            // mode and is ignored.
            _currentGroupMode = value;
            _view.ToggleComponent.SelectedTabIndex = (int)value;
        }

        public void Localize ()
        {
            // With no group data, the title and hint texts are left as they are.
            if (_groupData != null)
            {

                _view.SettitleText (_localizationManager.Get (_groupData.TitleKey));
                _view.SetHintText (_localizationManager.Get (_groupData.HintKey));
            }
        }
    }
}
