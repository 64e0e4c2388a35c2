/*
 * Stores one GroupMode per notification group on the device and raises change events when a mode
 * is set. Initialize loads the stored dictionary or, if none exists, fills every NotificationGroup
 * value with TEXT_AND_AUDIO. It then builds a fixed table of title and hint localization keys for
 * the settings window and raises ON_CHANGE once. SetGroupProperties saves to storage before
 * notifying listeners, so a handler reading storage sees the new value.
 */
using System;
using System.Collections.Generic;
using Injection;
using Managers;
using Pirates.UI.Windows;

namespace Pirates.Managers
{
    /// <summary>
    /// Immutable pairing of a notification group, a numeric id and a message localization key, all
    /// set only in the constructor.
    /// </summary>
    public class LocalNotificationProperties
    {
        private NotificationGroup _group;
        private readonly int _id;
        private readonly string _textKey;
        
        public LocalNotificationProperties(NotificationGroup group, int id, string textKey)
        {
            _group = group;
            _id = id;
            _textKey = textKey;
        }

        public NotificationGroup Group
        {
            get
            {
                return _group;
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
        }

        public string MessageKey
        {
            get
            {
                return _textKey;
            }
        }
    }
    
    public class LocalNotificationSettingsManager : Manager
    {
        [Inject]
        private StorageDataManager _storageDataManager;
        
        /// <summary>
        /// Subscribers are kept in OneListener instances; ON_CHANGE fires after initialization and
        /// after each mode change.
        /// </summary>
        public event Action ON_CHANGE
        {
            add { _change.Add(value); }
            remove { _change.Remove(value); }
        }

        /// <summary>
        /// Receives the group and its new mode, and fires before ON_CHANGE.
        /// </summary>
        public event Action<NotificationGroup, GroupMode> ON_GROUP_CHANGE
        {
            add { _onGroupSettingsChange.Add(value); }
            remove { _onGroupSettingsChange.Remove(value); }
        }

        private readonly OneListener _change = new OneListener();

        private readonly OneListener<NotificationGroup, GroupMode> _onGroupSettingsChange = new OneListener<NotificationGroup, GroupMode>();

        private Dictionary<NotificationGroup, GroupMode> _settingsCollection = new Dictionary<NotificationGroup, GroupMode>();
        
        /// <summary>
        /// Storage key under which the whole dictionary is saved as one value.
        /// </summary>
        private string _storeKey = "notificationConfiguration";
        private GroupMode _defaultGroupValue = GroupMode.TEXT_AND_AUDIO;

        private Dictionary<NotificationGroup, SettingsGroupData> _localizationMap = new Dictionary<NotificationGroup, SettingsGroupData>();

        protected override void Initialize()
        {
            base.Initialize();
            LoadSettingsFromDevice();
            MapSettingsWindowLocalization();
            _change.Invoke();
        }

        private void LoadSettingsFromDevice()
        {
            Dictionary<NotificationGroup, GroupMode> settings = 
                _storageDataManager.Get<Dictionary<NotificationGroup, GroupMode>>(_storeKey);

            // A stored dictionary is used as is, so a group missing from it is not filled with the
            // default, and SetGroupProperties will then ignore that group.
            if (settings != null)
            {
                _settingsCollection = settings;    
            }
            else
            {
                SetDefaultSettings();
            }
        }

        private void SetDefaultSettings()
        {
            // Iterating Enum.GetValues adds each group once; clearing first keeps Add from
            // throwing on a key already present.
            _settingsCollection.Clear();
            
            Array groups = Enum.GetValues(typeof(NotificationGroup));

            foreach (NotificationGroup group in groups)
            {
                _settingsCollection.Add(group, _defaultGroupValue);
            }
        }

        public void SetGroupProperties(NotificationGroup groupId, GroupMode mode)
        {
            // Only groups already in the collection can be changed; an unknown group is ignored
            // with no save and no events.
            if (!_settingsCollection.ContainsKey(groupId))
                return;
            
            _settingsCollection[groupId] = mode;
            SaveSettingsToDevice();

            _onGroupSettingsChange.Invoke(groupId, mode);
            _change.Invoke();
        }

        public GroupMode GetGroupSettings(NotificationGroup groupId)
        {
            return _settingsCollection.GetValue(groupId);
        }

        /// <summary>
        /// Shortcut for the NIGHT group's mode, read the same way as GetGroupSettings.
        /// </summary>
        public GroupMode NightGroupSettings
        {
            get
            {
                return _settingsCollection.GetValue(NotificationGroup.NIGHT);
            }
        }
        
        private void SaveSettingsToDevice()
        {
            if (_settingsCollection == null)
                return;

            _storageDataManager.Set(_storeKey, _settingsCollection);
        }
        
        private void MapSettingsWindowLocalization()
        {
            // Clearing first lets the table be rebuilt without Add throwing on duplicate keys;
            // NIGHT and BUILDINGS share the same pair of keys.
            _localizationMap.Clear();
            
            _localizationMap.Add(NotificationGroup.NIGHT,
                new SettingsGroupData("push_notif_bldngs", "push_notif_bldngs_hint"));

            _localizationMap.Add(NotificationGroup.BUILDINGS,
                new SettingsGroupData("push_notif_bldngs", "push_notif_bldngs_hint"));

            _localizationMap.Add(NotificationGroup.UNITS,
                new SettingsGroupData("push_notif_units", "push_notif_units_hint"));

            _localizationMap.Add(NotificationGroup.CRAFT_THINGS,
                new SettingsGroupData("push_notif_craft", "push_notif_craft_hint"));

            _localizationMap.Add(NotificationGroup.RESEARCH_KNOWLEDGE,
                new SettingsGroupData("push_notif_researches", "push_notif_researches_hint"));

            _localizationMap.Add(NotificationGroup.QUEST,
                new SettingsGroupData("push_notif_quests", "push_notif_quests_hint"));

            _localizationMap.Add(NotificationGroup.MARCHES_ON_MAP,
                new SettingsGroupData("push_notif_marches", "push_notif_marches_hint"));

            _localizationMap.Add(NotificationGroup.VIP_STATUS,
                new SettingsGroupData("push_notif_vip", "push_notif_vip_hint"));

            _localizationMap.Add(NotificationGroup.HERO_ENERGY,
                new SettingsGroupData("push_notif_hero", "push_notif_hero_hint"));

            _localizationMap.Add(NotificationGroup.BOOST_AND_SHIELD,
                new SettingsGroupData("push_notif_items", "push_notif_items_hint"));
        }

        /// <summary>
        /// Returns the title and hint keys built in MapSettingsWindowLocalization for a group's row
        /// in the settings window.
        /// </summary>
        public SettingsGroupData GetGroupData(NotificationGroup id)
        {
            return _localizationMap.GetValue(id);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
