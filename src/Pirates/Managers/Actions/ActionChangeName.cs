/*
 * Validates a new name and, when it is valid, queues the steps to apply it. The item used for the
 * rename is removed from the user only on successful completion. A rejected name shows an error
 * notification, and Do calls Complete(false) but still returns true. With the gem store flag set,
 * an item purchase is queued ahead of the name-change request, which carries the window data's
 * strategy.
 */
using System;
using Injection;
using Pirates.UI.WindowsData;
using Records.Initialization;
using Types;

namespace Pirates.Managers.Actions
{
    public sealed class ActionChangeName : ActionBase
    {
        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private DesignationsRecordMap _designations;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private ThingsManager _thingsManager;

        private string _newName;
        private Common.Data.ItemLevelCount _item;
        private ChangeNameWindowData _windowData;
        private bool _isNeedShowGemStore;

        public ActionChangeName(Common.Data.ItemLevelCount item, string newName, ChangeNameWindowData windowData, bool isNeedShowGemStore)
        {
            _item = item;
            _newName = newName;
            _windowData = windowData;
            _isNeedShowGemStore = isNeedShowGemStore;
        }

        /// <summary>
        /// Removing the item here ties it to success, so a failed or cancelled rename keeps the
        /// item.
        /// </summary>
        protected override void SuccessCompleteHandler()
        {
            base.SuccessCompleteHandler();
            _thingsManager.RemoveItemFromUser(_item.id, _item.level);
        }

        public override bool Do()
        {
            if (!CheckName())
            {
                Complete(false);
                return true;
            }
            if (_isNeedShowGemStore)
            {
                AddAction(new ActionBuyItem(_item.id, _item.level, (int)_windowsManager.CurrentWindow));
            }
            AddAction(new SendChangeNameAction(_windowData.Strategy, _item, _newName));
            return true;
        }

        private bool CheckName()
        {
            // string.Equals is ordinal, so a change of letter case alone counts as a new name. An
            // unchanged name is rejected before any other check.
            if (_windowData.Strategy.CurrentName.Equals(_newName))
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_change_name"));
                return false;
            }

            if (string.IsNullOrEmpty(_newName))
            {
                _notificationManager.NotifyError(_localizationManager.Get(UI.UIText.NameError));
                return false;
            }
            // Both bounds are inclusive. With bounds of 2 and 20, a 1-character name fails the
            // minimum, a 21-character name fails the maximum, and 2 or 20 characters pass.
            var nameLengthMin = _designations.GetDesignationValueById(_windowData.DesignationMinKey, 2);
            var nameLengthMax = _designations.GetDesignationValueById(_windowData.DesignationMaxKey, 20);
            if (_newName.Length < nameLengthMin)
            {
                _notificationManager.NotifyError(_localizationManager.Get(_windowData.NameMin));
                return false;
            }
            if (_newName.Length > nameLengthMax)
            {
                _notificationManager.NotifyError(_localizationManager.Get(_windowData.NameMax));
                return false;
            }
            return true;
        }
    }
}
