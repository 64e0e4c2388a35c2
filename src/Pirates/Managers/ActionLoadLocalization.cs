/*
 * Requests one language's texts from the server and, when the "language" reply arrives, passes it
 * to LocalizationStorageManager and marks the action complete. The subscription is made before the
 * request so the reply cannot arrive unheard, and OnReceive removes it first so later "language"
 * messages do not run this handler again.
 */
using System;
using Injection;
using Managers;
using Pirates.Managers.Actions;

namespace Pirates.Managers
{
    public class ActionLoadLocalization : ActionBase
    {
        private readonly string _languageKey;
        [Inject]
        private CacheManager _cacheManager;
        [Inject]
        private global::Net.NetListener _netListener;
        [Inject]
        private global::Net.ServerRequestManager _serverRequestManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private LocalizationStorageManager _localizationStorageManager;

        public ActionLoadLocalization(string languageKey = null)
        {
            _languageKey = languageKey;
        }

        public override bool Do()
        {
            _netListener.Subscribe("language").RECEIVE += OnReceive;
            _serverRequestManager.getLanguage(_languageKey);
            // Completion is reported later from OnReceive, not here.
            return false;
        }

        private void OnReceive(object data)
        {
            _netListener.Subscribe("language").RECEIVE -= OnReceive;
            global::Net.LanguageSummary result = (global::Net.LanguageSummary)data;
            _localizationStorageManager.Update(result);
            Complete(true);
        }
    }
}
