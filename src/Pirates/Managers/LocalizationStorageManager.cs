/*
 * Keeps one LocalizationProvider per language code, creating and injecting each on first request.
 * It routes server data to them: the language list initializes each provider with its metadata,
 * and a single language summary goes to that language's provider. It also builds the device
 * storage keys shared with LocalizationProvider.
 */
using System.Collections.Generic;
using Injection;
using MVC.Initializations;
using Net;
using Net.Summary;
using UI;
using UnityEngine;
using Utilities;

namespace Pirates.Managers
{
    public class LocalizationStorageManager : IInitialize
    {
        public const string LocalizationKey = "LocalizationCheckSum";

        #region Dependence

        [Inject] 
        private CacheManager _cacheManager;

        [Inject]
        private Injection.IInject _inject;
        
        [Inject] 
        private StorageDataManager _storageDataManager;

        #endregion
        
        public Language[] Languages { get; private set; }

        /// <summary>
        /// Returning the same instance for a code lets LocalizationManager compare providers by
        /// reference.
        /// </summary>
        private readonly Dictionary<string, LocalizationProvider> _providers = new Dictionary<string, LocalizationProvider>();

     

        public bool HasLocalizationInStorage(string language)
        {
            return _storageDataManager.Has(GetStorageKey(language));
        }
        
        public void Update( LanguageSummary language )
        {
            GetProvider(language.language).Update(language);
        }

        public void Update( LanguagesSummary languages )
        {
            // Replaces the stored list; providers for languages no longer listed stay in the
            // dictionary.
            Languages = languages.languages;
            
            foreach (Language language in languages.languages)
            {
                GetProvider( language.language ).Initialize( language );
            }
        }

        public LocalizationProvider GetProvider( string language )
        {
            LocalizationProvider provider;
            if ( _providers.TryGetValue( language, out provider ) == false )
            {
                provider = new LocalizationProvider( language );
                _inject.Inject( provider );
                _providers[ language ] = provider ;
            }

            return provider;
        }

        /// <summary>
        /// Disposes every provider; they stay in the dictionary and GetProvider returns them again.
        /// </summary>
        public override void Dispose()
        {
            foreach (LocalizationProvider localizationProvider in _providers.Values)
            {
                localizationProvider.Dispose();
            }
        }

        /// <summary>
        /// For "fr" this gives "LocalizationCheckSum_fr", the key of the saved summary.
        /// </summary>
        public static string GetStorageKey(string language)
        {
            return LocalizationKey + "_" + language;
        }
        
        /// <summary>
        /// For "fr" this gives "LocalizationCheckSum_checksum_fr", stored separately from the
        /// summary so the checksum can be read without loading the texts.
        /// </summary>
        public static string GetStorageChecksumKey(string language)
        {
            return LocalizationKey + "_" + "checksum" + "_" + language;
        }

        public LanguageSummary GetStorageLocalization(string localizationKey)
        {
            return _storageDataManager.Get<LanguageSummary>(GetStorageKey(localizationKey));
        }

        public IPrefsGetAsyncResult<LanguageSummary> GetStorageLocalizationAsync(string localizationKey)
        {
            return _storageDataManager.GetAsync<LanguageSummary>(GetStorageKey(localizationKey));
        }
        
    }
}
