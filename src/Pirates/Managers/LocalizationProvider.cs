/*
 * Holds one language's key-to-text table and loads it on demand for whoever retains it. The first
 * Retain seeds the table from the bundled languages in CacheManager. Initialize records the server
 * checksum and, while the provider is held, either queues ActionLoadLocalization when the stored
 * checksum differs or reads the saved summary from device storage. Update fills the table on a
 * background task and, once done, marks the provider loaded and raises CHANGE; until then Get
 * returns keys unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Logics.Train;
using Managers;
using Pirates.Managers;
using UI;
using Tasks;
using Utilities;

namespace Pirates.Managers
{
    public class LocalizationProvider : IDisposable
    {
        [Inject]
        private ITaskScheduler _scheduler;

        [Inject]
        private StorageDataManager _storageDataManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private CacheManager _cacheManager;
        
        /// <summary>
        /// False while the table is being cleared or filled, so Get falls back to returning the
        /// key.
        /// </summary>
        private bool _isMapValid = false;

        private readonly OneListener<LocalizationProvider> _changeListener = new OneListener<LocalizationProvider>();

        private readonly string _languageKey;
        /// <summary>
        /// Holders that retained this provider; because it is a set, retaining the same object
        /// twice counts once.
        /// </summary>
        private readonly HashSet<object> _refs = new HashSet<object>();
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>();
        private ITask _updateTask;
        private global::Net.Summary.Language _language;

        /// <summary>
        /// _currentChecksum mirrors the checksum saved with the stored texts and _targetChecksum is
        /// the server's latest. _maped is set once a storage or server load has begun, and it stops
        /// Retain from seeding again.
        /// </summary>
        private string _currentChecksum;
        private string _targetChecksum;
        private bool _maped;
        
        public LocalizationProvider( string languageKey )
        {
            _languageKey = languageKey;
        }

        public event Action<LocalizationProvider> CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        public string LanguageKey
        {
            get { return _languageKey; }
        }

        #region Storage

        public bool Loaded { get; private set; }

        public string this[string key]
        {
            get
            {
                return Get( key );
            }
        }

        public string Get( string key )
        {
            string value;
            if ( _isMapValid && _map.TryGetValue( key, out value ) )
            {
                return value;
            }

            return key;
        }

        /// <summary>
        /// Aborts any running fill and resets every flag and the table, so a later Retain seeds
        /// from the cache again.
        /// </summary>
        public void Dispose()
        {
            if ( _updateTask != null )
            {
                _updateTask.Abort();
                _updateTask = null;
            }

            _maped = false;
            Loaded = false;
            Initialized = false;
            _map.Clear();
            _isMapValid = false;
        }

        public void Update( global::Net.LanguageSummary language )
        {
            // A summary whose checksum differs from the server's latest is discarded and a fresh
            // one requested; that request does nothing while no holder remains.
            if (_targetChecksum != null && language.checksum != _targetChecksum)
            {
                LoadLocalization();
                return;
            }
            
            
            // The summary is saved under its own language code, while the checksum is saved under
            // this provider's key.
            _storageDataManager.SetAsync(LocalizationStorageManager.GetStorageKey(language.language), language);
            CurrentChacksum = language.checksum;
            
            
            _isMapValid = false;
            _maped = true;
            _map.Clear();
            if ( _updateTask != null )
            {
                _updateTask.Abort();
                _updateTask = null;
            }

            // Any earlier fill is aborted before the new one is scheduled; the table is marked
            // valid, Loaded is set and CHANGE is raised only in this task's completion handler.
            _updateTask = _scheduler.Execute(() =>
            {
                foreach (global::Net.LanguageItem item in language.texts)
                {
                    _map[item.id] = item.value;
                }
            }, TaskThreadExecute.Background);

            _updateTask.Complete += _ =>
            {
                _isMapValid = true;
                Loaded = true;
                DispatchChange();
            };
        }

        /// <summary>
        /// Clears the table at once, then processes the stored summary now if the read has
        /// finished, or else when it completes.
        /// </summary>
        public void Update( IPrefsGetAsyncResult<global::Net.LanguageSummary> asyncResult )
        {
            _isMapValid = false;
            _maped = true;
            _map.Clear();
            if ( _updateTask != null )
            {
                _updateTask.Abort();
                _updateTask = null;
            }
            
            if (asyncResult.IsCompleted)
            {
                Update(asyncResult.Result);
            }
            else
            {
                asyncResult.Completed += Update;
            }
        }

        public void Initialize(global::Net.Summary.Language language)
        {
           
            
            _targetChecksum = language.checksum;
            _language = language;
            
            string current = CurrentChacksum;
            // Nothing loads while no holder exists; a later Retain then calls LoadLocalization,
            // which fetches from the server even if the stored checksum matches.
            if (RefCount > 0)
            {
                if (current != _targetChecksum)
                {
                    LoadLocalization();
                }
                else
                {
                     Update(_storageDataManager.GetAsync<global::Net.LanguageSummary>(LocalizationStorageManager.GetStorageKey(_languageKey)));
                }
            }
            
            Initialized = true;
        }

        /// <summary>
        /// Read lazily from storage, and a stored null deletes the entry so it is not read again;
        /// setting null or empty clears both the field and the stored entry.
        /// </summary>
        private string CurrentChacksum
        {
            get
            {
                if (_currentChecksum == null && _storageDataManager.Has(LocalizationStorageManager.GetStorageChecksumKey(_languageKey)))
                {
                    _currentChecksum = _storageDataManager.Get<string>(LocalizationStorageManager.GetStorageChecksumKey(_languageKey));
                    if (_currentChecksum == null)
                    {
                        _storageDataManager.Delete(LocalizationStorageManager.GetStorageChecksumKey(_languageKey));
                    }
                }
            
                return _currentChecksum;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _currentChecksum = null;
                    _storageDataManager.Delete(LocalizationStorageManager.GetStorageChecksumKey(_languageKey));
                }
                else
                {
                    _currentChecksum = value;
                    _storageDataManager.Set(LocalizationStorageManager.GetStorageChecksumKey(_languageKey), value);
                }
            }
        }

        /// <summary>
        /// True only after Initialize has run and a fill has completed; seeding from the cache
        /// alone leaves it false.
        /// </summary>
        public bool Ready
        {
            get
            {
                return Initialized && Loaded;
            }
        }

        public bool Initialized { get; private set; }

        #endregion

        #region Reference Count

        /// <summary>
        /// Removing a holder leaves the table loaded.
        /// </summary>
        public void Release(object value)
        {
        
            _refs.Remove(value);
        }

        public void Retain(object value)
        {
            // Seeding happens only before any load has begun and while no valid table exists. An
            // empty key looks up the default language, and a missing bundled entry leaves the
            // table empty.
            if (_isMapValid == false && _maped == false)
            {
                string language = string.IsNullOrEmpty(_languageKey) ? LocalizationManager.kDefault : _languageKey;
                global::Net.LanguageSummary languageSummary = _cacheManager.LoadLanguages().FirstOrDefault(temp => temp.language.Equals(language));

                if (languageSummary != null)
                {
                    foreach (global::Net.LanguageItem item in languageSummary.texts)
                    {
                        _map[item.id] = item.value;
                    }

                    _isMapValid = true;
                }
            }
            
            _refs.Add(value);
            // After Initialize, a Retain made before any storage or server data has arrived starts
            // a server load.
            if ( _maped == false && Initialized )
            {
                LoadLocalization();
            }
        }

        public int RefCount
        {
            get{ return _refs.Count; }
        }

        #endregion

        private void LoadLocalization()
        {
            // Loaded, and with it Ready, stays false until the reply to ActionLoadLocalization
            // reaches Update through LocalizationStorageManager.
            if ( RefCount == 0 )
                return;
            
            Loaded = false;
            _actionManager.AddAction(new ActionLoadLocalization(_languageKey));
        }

        private void DispatchChange()
        {
            _changeListener.Invoke( this );
        }
    }
}
