/*
 * Turns localization keys into display text for the current language and keeps bound UI members up
 * to date. Languages are registered as Map entries indexed both by code and by Unity
 * SystemLanguage. Setting a language picks that code's LocalizationProvider from
 * LocalizationStorageManager along with a per-language string post-processor. A provider that is
 * not yet ready waits as a pending load provider while the current one keeps serving text, and it
 * is swapped in once its CHANGE event reports it ready. Every language or provider change raises
 * LocalizationChanged and rewrites each bound field or property through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Injection;
using Managers;
using MVC.Logger;

namespace Pirates.Managers
{
    public class LocalizationManager : Manager
    {
        /// <summary>
        /// Fallback language code, used when the device language has no map and by
        /// LocalizationProvider when its key is empty.
        /// </summary>
        public const string kDefault = "en";

        [Inject]
        private CacheManager _cacheManager;
        [Inject]
        private SettingsManager _settingsManager;
        [Inject]
        private ILogger _logger;

        [Inject]
        private LocalizationStorageManager _storageManager;

        public event Action LocalizationChanged
        {
            add { _localizationChanged.Add(value); }
            remove { _localizationChanged.Remove(value); }
        }

        private string _language;
        /// <summary>
        /// _provider serves Get, while _loadProvider is a not-yet-ready provider waiting to replace
        /// it; each is retained by this manager while held.
        /// </summary>
        private LocalizationProvider _provider;
        private LocalizationProvider _loadProvider;
        /// <summary>
        /// Map of the current language; its Provider post-processes each looked-up string.
        /// </summary>
        private LocalizationManager.Map _currentMap;

        private readonly OneListener _localizationChanged = new OneListener();
        private readonly ILocalizationStringProvider _defaultProvider = new DefaultLocalizationStringProvider();
        private string _storedLanguage = string.Empty;

        private readonly Dictionary<UnityEngine.SystemLanguage, Map> _mapSystemLanguages =
            new Dictionary<UnityEngine.SystemLanguage, Map>()
            {
                
            };

        private readonly Dictionary<string, Map> _mapLanguages = new Dictionary<string, Map>()
        {
            
        };
        
        public bool ProviderReady
        {
            get { return _provider != null && _provider.Ready; }
        }

        protected override void Initialize()
        {
            // The third argument is the map's Icon. A later call with the same code or system
            // language overwrites the earlier entry, so "zh" ends up on the ChineseSimplified map
            // and SystemLanguage.Unknown resolves to "ms".
            MapLanguages(new Map(UnityEngine.SystemLanguage.English, kDefault, "clan_location_248", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.French, "fr", "clan_location_087", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.German, "de", "clan_location_094", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Spanish, "es", "clan_location_218", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Italian, "it", "clan_location_120", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Dutch, "nl", "clan_location_139", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Norwegian, "no", "clan_location_223", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Portuguese, "pt", "clan_location_188", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Turkish, "tr", "clan_location_239", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.ChineseTraditional, "zho", "clan_location_056", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Chinese, "zh", "clan_location_056", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.ChineseSimplified, "zh", "clan_location_056", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Ukrainian, "ua", "clan_location_246", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Japanese, "ja", "clan_location_122", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Korean, "ko", "clan_location_216", _defaultProvider));
            // Arabic is the only language given a post-processor other than the pass-through one.
            MapLanguages(new Map(UnityEngine.SystemLanguage.Arabic, "ar", "clan_location_261", new ArabicLocalizationStringProvider()));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Russian, "ru", "clan_location_193", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Indonesian, "id", "clan_location_156", _defaultProvider));
            MapLanguages(new Map(UnityEngine.SystemLanguage.Unknown, "ms", "clan_location_144", _defaultProvider));
           

            _storedLanguage = _settingsManager.CurrentSettings.language;

            // With no provider yet, ChangeProvider adopts the stored language's provider even if
            // it is not ready, so Get has a source from the start.
            LocalizationProvider storage = _storageManager.GetProvider(_storedLanguage);
            ChangeProvider(storage);

            // An empty stored language makes SetLanguage return before anything is set, leaving
            // _language null and Initialized false.
            SetLanguage(_storedLanguage, force: true);
        }

        private void MapLanguages(Map map)
        {
            _mapLanguages[map.Key] = map;
            _mapSystemLanguages[map.Language] = map;
        }

        /// <summary>
        /// An empty key gives an empty string, and with no provider the key itself comes back.
        /// Otherwise the provider's text, which is itself the key when absent, passes through the
        /// current map's post-processor, e.g. Arabic text through ArabicFixer.
        /// </summary>
        public string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            
            if (_provider != null)
            {
                string value = _provider[key];

                if (_currentMap != null && _currentMap.Provider != null)
                {
                    value = _currentMap.Provider.Get(value);
                }
                
                return value;
            }

            return key;
        }

        public global::Net.Summary.Language[] Languages
        {
            get
            {
                return _storageManager.Languages;
            }
        }

        public string Language
        {
            get { return _language; }
            set { SetLanguage(value); }
        }

        /// <summary>
        /// A code with no map falls back to DeviceLanguage: for example, "xx" on a device whose
        /// system language is French becomes "fr", and on an unmapped system language it becomes
        /// "en".
        /// </summary>
        private void SetLanguage(string value, bool force = false)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (!_mapLanguages.ContainsKey(value))
            {
                value = DeviceLanguage;
            }

            if (_language != value || force)
            {
                _language = value;

                // _currentMap is set from the map table, so the post-processor changes immediately
                // even while the new provider is still loading.
                _mapLanguages.TryGetValue(value, out _currentMap);

                LocalizationProvider storage = _storageManager.GetProvider(value);
                // Providers are compared by reference, which works because the storage manager
                // returns one instance per language code; returning to the current provider
                // cancels any pending load.
                if (storage != _provider)
                {
                    ChangeProvider(storage);
                }
                else
                {
                    StopLoadProvider();
                }
                // Runs even when the new provider is pending, so bound text is refreshed with the
                // current provider's strings now and again once the pending one is ready.
                ChangeLanguage();
            }
        }

        /// <summary>
        /// A provider that is not ready waits as the pending load provider while a current one
        /// exists. Otherwise the old provider is unsubscribed and released, and the new one is
        /// subscribed and retained, which can start its loading.
        /// </summary>
        private void ChangeProvider(LocalizationProvider provider)
        {
            if (!provider.Ready && _provider != null)
            {
                StopLoadProvider();
                StartLoadProvider(provider);
            }
            else
            {
                if (_provider != null)
                {
                    _provider.CHANGE -= ProviderOnChange;
                    _provider.Release(this);
                }

                _provider = provider;
                _provider.CHANGE += ProviderOnChange;
                _provider.Retain(this);
            }
        }

        private void ProviderOnChange(LocalizationProvider provider)
        {
            ChangeLanguage();
        }

        private void StopLoadProvider()
        {
            if (_loadProvider != null)
            {
                _loadProvider.CHANGE -= LoadProviderOnChange;
                _loadProvider.Release(this);
                _loadProvider = null;
            }
        }

        private void StartLoadProvider(LocalizationProvider newStorage)
        {
            _loadProvider = newStorage;

            _loadProvider.CHANGE += LoadProviderOnChange;
            // Retaining counts this manager as a holder, which LocalizationProvider needs before
            // it will load its texts.
            _loadProvider.Retain(this);
        }

        /// <summary>
        /// Only the provider still pending is accepted, and only once ready; because it is ready,
        /// ChangeProvider takes the swap branch.
        /// </summary>
        private void LoadProviderOnChange(LocalizationProvider provider)
        {
            if (provider.Ready && _loadProvider == provider)
            {
                LocalizationProvider newProvider = _loadProvider;
                StopLoadProvider();
                ChangeProvider(newProvider);
                ChangeLanguage();
            }
        }

        /// <summary>
        /// The event fires before the binds are rewritten, then every bound member receives Get of
        /// its key.
        /// </summary>
        private void ChangeLanguage()
        {
            _localizationChanged.Invoke();
            foreach (LocalizationBind bind in _binds.Values)
            {
                bind.Set(Get(bind.Key));
            }
        }

        /// <summary>
        /// Also requires that a language has been set.
        /// </summary>
        public override bool Initialized
        {
            get { return !string.IsNullOrEmpty(_language) && base.Initialized; }
        }

        #region Bind method

        private readonly Dictionary<BindEntry, LocalizationBind> _binds = new Dictionary<BindEntry, LocalizationBind>();

        /// <summary>
        /// Key for _binds: Instance is compared by reference and Property by string value, and the
        /// hash combines both consistently with Equals.
        /// </summary>
        private struct BindEntry
        {
            public object Instance;

            public string Property;

            public override bool Equals(object obj)
            {
                if (!(obj is BindEntry))
                    return false;

                BindEntry other = (BindEntry)obj;

                return Instance == other.Instance && Property == other.Property;
            }

            public override int GetHashCode()
            {
                if (Instance == null && Property != null)
                    return Property.GetHashCode();

                if (Instance != null && Property == null)
                    return Instance.GetHashCode();

                if( Instance == null && Property == null)
                    return base.GetHashCode();

                return Instance.GetHashCode() ^ Property.GetHashCode();
            }
        }

        /// <summary>
        /// Writes a localized string into a named public field or property of Instance. The member
        /// is resolved by reflection on the first Set and cached, and when neither exists the bind
        /// is marked invalid so later Sets do nothing.
        /// </summary>
        private class LocalizationBind
        {
            public string Key;
            public object Instance;
            public string PropertyName;
            public Func<string, string> Format;

            private FieldInfo _field;
            private PropertyInfo _property;
            private bool _notValid;

            public void Set(string value)
            {
                if (_notValid)
                {
                    return;
                }

                if (_field == null && _property == null)
                {
                    Type type = Instance.GetType();
                    _field = type.GetField(PropertyName);
                    if (_field == null)
                    {
                        _property = type.GetProperty(PropertyName);
                    }
                }

                if (_field != null)
                {
                    _field.SetValue(Instance, GetFormatValue(value));
                }
                else if (_property != null)
                {
                    _property.SetValue(Instance, GetFormatValue(value), null);
                }
                else
                {
                    _notValid = true;
                }
            }

            private string GetFormatValue(string value)
            {
                if (Format != null)
                {
                    return Format(value);
                }

                return value;
            }
        }

        /// <summary>
        /// Creates or reuses the bind for this instance and member, replaces its key and writes the
        /// text at once. Format is left as it was, so a format from an earlier formatted Bind on
        /// the same entry still applies.
        /// </summary>
        public void Bind( object instance, string key, string property = "text" )
        {
            if (instance == null)
            {
                _logger.Error("localization Bind -> instance is null, key:" + key);
                return;
            }

            BindEntry entry = new BindEntry()
            {
                Instance = instance,
                Property = property
            };

            LocalizationBind bind;
            if (!_binds.TryGetValue(entry, out bind))
            {
                bind = new LocalizationBind();
                _binds.Add(entry, bind);
            }

            bind.Instance = instance;
            bind.Key = key;
            bind.PropertyName = property;
            bind.Set(Get(key));
        }

        /// <summary>
        /// Same as the plain Bind, except that the looked-up text passes through format before it
        /// is written.
        /// </summary>
        public void Bind( object instance, string key, Func<string,string> format, string property = "text" )
        {
            BindEntry entry = new BindEntry()
            {
                Instance = instance,
                Property = property
            };

            LocalizationBind bind;
            if (!_binds.TryGetValue(entry, out bind))
            {
                bind = new LocalizationBind();
                _binds.Add(entry, bind);
            }

            bind.Instance = instance;
            bind.Key = key;
            bind.PropertyName = property;
            bind.Format = format;
            bind.Set(Get(key));
        }

        /// <summary>
        /// Removes the bind for this instance and member so later language changes no longer write
        /// to it; an unknown pair is ignored.
        /// </summary>
        public void UnBind(object instance, string property = "text")
        {
            BindEntry entry = new BindEntry()
            {
                Instance = instance,
                Property = property
            };

            _binds.Remove(entry);
        }

        #endregion

        #region Manager

        /// <summary>
        /// Releases this manager's hold on both the active and the pending provider.
        /// </summary>
        public override void Dispose()
        {
            if (_provider != null)
            {
                _provider.Release(this);
                _provider = null;
            }

            StopLoadProvider();
        }

        #endregion

        /// <summary>
        /// Maps Application.systemLanguage to its language code, falling back to kDefault when no
        /// map is registered for it.
        /// </summary>
        public string DeviceLanguage
        {
            get
            {
                Map map;
                if (!_mapSystemLanguages.TryGetValue(UnityEngine.Application.systemLanguage, out map))
                {
                    return kDefault;
                }
                return map.Key;
            }
        }

        /// <summary>
        /// Links a Unity system language to a language code, an icon key and a string
        /// post-processor.
        /// </summary>
        private class Map
        {
            public UnityEngine.SystemLanguage Language;
            public string Key;
            public ILocalizationStringProvider Provider;
            public string Icon;

            public Map(
                UnityEngine.SystemLanguage language = default(UnityEngine.SystemLanguage),
                string key = null, string icon = null,
                ILocalizationStringProvider provider = null
                )
            {
                Language = language;
                Key = key;
                Icon = icon;
                Provider = provider;
            }
        }
    }
}
