/*
 * Drives the notification settings window: one main row bound to NotificationGroup.NIGHT, and one
 * extra row for each other group the settings manager has data for. Mediate builds the rows, each
 * with its own injected row mediator. Every ShowEnd pushes the stored GroupMode of each group into
 * its row, and re-localizes all texts only when the language has changed. A user change on any row
 * is forwarded to LocalNotificationSettingsManager.SetGroupProperties. UnMediate detaches and
 * unmediates every row and clears the collection, so the sequence Mediate, ShowEnd, UnMediate must
 * be kept.
 */
using Core;
using Injection;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using System.Collections.Generic;
using System;
using Pirates.UI.Windows;

namespace Pirates.UI.Mediators
{
    public class LocalNotificationSettingsWindowMediator : BaseWindowMediator<LocalNotificationSettingsWindowView>
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private IInjector _injector;

        [Inject]
        private LocalNotificationSettingsManager _localNotificationSettings;

        /// <summary>
        /// Holds the language the texts were last localized in. Mediate resets it to null so the
        /// first ShowEnd after building rows always localizes them.
        /// </summary>
        private string _currentLanguage;

        private NotificationSettingsGroupItemMediator _mainSettingsItemMediator;

        /// <summary>
        /// Holds only the non-main rows, keyed by group. The main NIGHT row is kept separately in
        /// _mainSettingsItemMediator.
        /// </summary>
        private Dictionary<NotificationGroup, NotificationSettingsGroupItemMediator> _mediatorCollection = new Dictionary
            <NotificationGroup, NotificationSettingsGroupItemMediator> ();

        public override void Mediate (object value)
        {
            base.Mediate (value);

            // The collection is cleared before rows are rebuilt. The language is reset after them,
            // so the new rows get their texts on the next ShowEnd.
            _mediatorCollection.Clear ();
            SetBaseData ();
            _currentLanguage = null;
        }

        public override void UnMediate ()
        {
            base.UnMediate ();

            RemoveListeners ();
        }

        public override void ShowEnd ()
        {
            base.ShowEnd ();

            // The current settings are applied on every show; the localisation runs only when the
            // language has changed since the last show or the rows were rebuilt.
            SetCurrentSettings ();

            if (_currentLanguage != _localizationManager.Language)
            {

                _currentLanguage = _localizationManager.Language;

                Localize ();
            }
        }

        public override void HideEnd ()
        {
            base.HideEnd ();
        }

        private void SetBaseData ()
        {
            AddMainSettingsGroup ();
            AddNotificationSettingsGroups ();
        }

        private void AddMainSettingsGroup ()
        {
            _mainSettingsItemMediator = new NotificationSettingsGroupItemMediator ();
            _injector.Inject (_mainSettingsItemMediator);

            // The main row uses fixed title and hint keys instead of group data from the settings
            // manager.
            _mainSettingsItemMediator.Mediate (Target.MainSettingsItem, NotificationGroup.NIGHT, new SettingsGroupData ("push_notif_nightime", "push_notif_nightime_hint"));
            _mainSettingsItemMediator.CHANGE_INDEX += OnMainItemChange;
        }

        private void AddNotificationSettingsGroups ()
        {
            // Walks every NotificationGroup value. NIGHT is skipped because it already has the
            // main row.
            var groups = Enum.GetValues (typeof (NotificationGroup));

            foreach (NotificationGroup group in groups)
            {
                if (group != NotificationGroup.NIGHT)
                {

                    AddNotificationGroup (group);
                }
            }
        }

        private void AddNotificationGroup (NotificationGroup groupId)
        {
            var data = _localNotificationSettings.GetGroupData (groupId);

            // A group with no data from GetGroupData gets no row. It is then also absent from
            // SetCurrentSettings, Localize and RemoveListeners.
            if (data != null)
            {

                NotificationSettingsGroupItemMediator mediator = new NotificationSettingsGroupItemMediator ();
                _injector.Inject (mediator);

                // Each call instantiates a new row view in the window's container.
                mediator.Mediate (Target.AddSettingsGroupItem (), groupId, data);
                mediator.CHANGE_INDEX += OnGroupItemChange;

                _mediatorCollection.Add (groupId, mediator);
            }
        }

        private void SetCurrentSettings ()
        {
            var mainSettings = _localNotificationSettings.GetGroupSettings (NotificationGroup.NIGHT);
            // SetSettingsPosition records the mode before moving the tab. If the tab bar raises
            // its change event, the row sees an unchanged mode and reports nothing, so applying
            // stored settings does not write them back.
            _mainSettingsItemMediator.SetSettingsPosition (mainSettings);

            foreach (var mediator in _mediatorCollection)
            {
                mediator.Value.SetSettingsPosition (_localNotificationSettings.GetGroupSettings (mediator.Key));
            }
        }

        private void OnMainItemChange (NotificationGroup group, GroupMode mode)
        {
            // Both change handlers only forward the group and the new mode to the settings
            // manager.
            _localNotificationSettings.SetGroupProperties (group, mode);
        }

        private void OnGroupItemChange (NotificationGroup group, GroupMode mode)
        {
            _localNotificationSettings.SetGroupProperties (group, mode);
        }

        private void RemoveListeners ()
        {
            // Dereferences _mainSettingsItemMediator, so Mediate must have run before this.
            _mainSettingsItemMediator.CHANGE_INDEX -= OnMainItemChange;
            _mainSettingsItemMediator.Unmediate ();

            foreach (var mediator in _mediatorCollection.Values)
            {
                mediator.CHANGE_INDEX -= OnGroupItemChange;
                mediator.Unmediate ();
            }

            // The collection is cleared and the main mediator dropped, so a later Mediate starts
            // from empty state.
            _mediatorCollection.Clear ();
            _mainSettingsItemMediator = null;
        }

        private void Localize ()
        {
            // Sets the window's header and column texts first, then asks each row to localize its
            // own title and hint.
            Target.TitleLabel = _localizationManager.Get ("push_notif_settings");
            Target.SetTitleText (_localizationManager.Get ("push_notif_settings_hint"));
            Target.SetNotificationColumnText (_localizationManager.Get ("push_notif"));
            Target.SetOffColumnText (_localizationManager.Get ("off"));
            Target.SetTextColumnText (_localizationManager.Get ("text"));
            Target.SetTextAndSoundColumnText (_localizationManager.Get ("text_sound"));
            Target.SetMainGroupTitle (_localizationManager.Get ("push_notif_general"));
            Target.SetGroupsTitle (_localizationManager.Get ("push_notifications"));

            _mainSettingsItemMediator.Localize ();

            foreach (var mediator in _mediatorCollection.Values)
            {
                mediator.Localize ();
            }
        }
    }
}
