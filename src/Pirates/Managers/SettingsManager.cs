/*
 * Holds the player's settings, copies music, sound and language into the player profile, and saves
 * them locally and to the server. Assigning CurrentSettings updates the profile, saves locally and
 * notifies OnGetData listeners. The Change methods edit single fields and then save, sending to
 * the server only while connected. Settings load from local storage on Initialize when offline, or
 * lazily on the first read, and are sent to the server whenever the profile raises Authorized.
 */
using Common;
using Constants;
using Injection;
using Pirates.Records;
using UnityEngine;

namespace Pirates.Managers
{
    public class SettingsManager : global::Managers.Manager {
        #region Dependencies

        [Inject] private global::Net.NetConnection _netConnection;

        [Inject] private PlayerProfile _playerProfile;

        [Inject] private global::Net.ServerRequestManager _serverRequestManager;

        [Inject] private LocalizationManager _localizationManager;

        [Inject] private StorageDataManager _storageDataManager;
        

        #endregion

        #region Private Fields

        private SettingsSummary _currentSettings;

        private readonly OneListener<SettingsSummary> _onGetData = new OneListener<SettingsSummary>();

        #endregion

        #region Events

        public event global::System.Action<SettingsSummary> OnGetData
        {
            add { _onGetData.Add(value); }
            remove { _onGetData.Remove(value); }
        }

        #endregion

        #region Properties

        public SettingsSummary CurrentSettings
        {
            get {
                // A first read with nothing set loads from storage. That load goes through the
                // setter, so it also saves locally and raises OnGetData.
                if (_currentSettings == null) {
                    GetDataFromLocal();
                }
                return _currentSettings;
            }
            set {
                _currentSettings = value;
                // The setter reads fields of the new value at once, so the value must not be null.
                _playerProfile.PlayerOptions.Music = _currentSettings.music;
                _playerProfile.PlayerOptions.Sound = _currentSettings.sounds;
                _playerProfile.PlayerInfo.Language = _currentSettings.language;
                SaveLocalData();
                // Listeners are notified only after the profile and local storage have been
                // updated.
                _onGetData.Invoke(_currentSettings);
            }
        }

        #endregion

        #region Constructors & Destructors

        public SettingsManager() {
        }

        /// <summary>
        /// Replaces the whole summary with the six given values and always saves, even when nothing
        /// has changed.
        /// </summary>
        public void ChangeSettings(bool sound, bool music, string language, bool islandEvent, bool boostComplete, bool gameTips) {
            var tempStruct = new SettingsSummary
            {
                language = language,
                music = music,
                sounds = sound,
                islandEvent = islandEvent,
                boostComplete = boostComplete,
                gameTips = gameTips
            };
            CurrentSettings = tempStruct;

            SaveSettings();
        }

        internal void TryToChangeSettings(SettingsSummary settings) {
            // Nothing happens when SettingsSummary.Equals matches the current settings. Reading
            // CurrentSettings here may first load local data.
            if (settings.Equals(CurrentSettings))
                return;

            CurrentSettings = settings;

            SaveSettings();
        }

        public void ChangeLanguage(string language) {
            // Like the other single-field changes, this does nothing before settings exist or when
            // the value is unchanged. It edits the object in place rather than using the setter,
            // so OnGetData is not raised.
            if (_currentSettings == null || language == _currentSettings.language) return;

            _currentSettings.language = language;
            _playerProfile.PlayerInfo.Language = _currentSettings.language;
            SaveSettings();
            // The localization manager switches language only after the new value has been saved.
            _localizationManager.Language = language;
        }

        public void ChangeSound(bool value) {
            if (_currentSettings == null || value == _currentSettings.sounds) return;

            _currentSettings.sounds = value;
            _playerProfile.PlayerOptions.Sound = _currentSettings.sounds;
            SaveSettings();
        }
        
        public void ChangeMusic(bool value) {
            if (_currentSettings == null || value == _currentSettings.music) return;

            _currentSettings.music = value;
            _playerProfile.PlayerOptions.Music = _currentSettings.music;
            SaveSettings();
        }
        
        public void ChangeIslandNotificationEvent(bool value) {
            if (_currentSettings == null || value == _currentSettings.islandEvent) return;

            _currentSettings.islandEvent = value;
            SaveSettings();
        }
        
        public void ChangeBoostNotificationEvent(bool value) {
            if (_currentSettings == null || value == _currentSettings.boostComplete) return;

            _currentSettings.boostComplete = value;
            SaveSettings();
        }
        
        public void ChangeTipsNotificationEvent(bool value) {
            if (_currentSettings == null || value == _currentSettings.gameTips) return;

            _currentSettings.gameTips = value;
            SaveSettings();
        }

        private void SaveSettings() {
            // The server is sent the settings only while connected, while local storage is always
            // written. Initialize also sends them on each Authorized event.
            if (_netConnection.Connected) {
                SendSettingsToServer();
            }
            SaveLocalData();
        }

        public void SaveLocalData() {
            // Music is also stored as 1 or 0 in PlayerPrefs under its own key, besides the full
            // summary in the storage manager. Both need _currentSettings to be set.
            PlayerPrefs.SetInt("preloader_music", _currentSettings.music ? 1 : 0);
            _storageDataManager.Set(StorageDataKeys.Settings, _currentSettings);
        }

        public void SendSettingsToServer() {
            if (_currentSettings != null) {
                _serverRequestManager.settings(_currentSettings.music, _currentSettings.sounds, _currentSettings.language, _currentSettings.islandEvent, _currentSettings.boostComplete, _currentSettings.gameTips);
            }
        }

        #endregion

        #region Manager implementation

        public override void Dispose() {
            // Clears the settings and every listener. A later CurrentSettings read reloads from
            // storage.
            _currentSettings = null;

            _onGetData.RemoveAll();
        }

        public void GetDataFromLocal()
        {
            // These defaults apply when nothing is stored: empty language, music and sound on, and
            // the other flags at their type defaults.
            var tempStruct = new SettingsSummary
            {
                language = string.Empty,
                music = true,
                sounds = true
            };

            CurrentSettings = _storageDataManager.Get(StorageDataKeys.Settings, tempStruct);
        }
	
		protected override void Initialize() {
            // Settings are sent to the server each time the profile authorizes. While offline,
            // they load from storage right away.
            _playerProfile.Authorized += SendSettingsToServer;
            if (!_netConnection.Connected) {
                GetDataFromLocal();
            }
        }

       #endregion
	}
}
