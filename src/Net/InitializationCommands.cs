/*
 * Startup handlers. The checksum reply stops its debug timer and preloader tracker, then queues an
 * ActionChecksum carrying the data. The languages reply stops the localization timer and tracker,
 * then updates LocalizationStorageManager.
 */
using Pirates.Managers;
using Net.Summary;
using Records.Initialization;
using MVC;

namespace Net
{
    public class CheckSumsCommand : INetCommand<CheckSumsSummary>
    {
		[Injection.Inject]
		private PreloaderTrackerManager _preloaderTrackerManager;

		[Injection.Inject]
		private Managers.ActionManager _actionManager;

        public void Execute(CheckSumsSummary data)
        {
			DebugTime.Stop("versionHashes");
			_preloaderTrackerManager.StopTracker(Pirates.Managers.Tracker.CheckSum);
			// The checksum data is not applied here; it is wrapped in an ActionChecksum and added
			// to ActionManager.
			_actionManager.AddAction(new Pirates.Managers.ActionChecksum(data));
        }
    }

    public class InitializationCommand : INetCommand<InitializationRecord>
    {
        public void Execute(InitializationRecord data)
        {

        }
    }

    public class LanguageCommand : INetCommand<LanguageSummary>
    {
		[Injection.Inject]
		private LocalizationStorageManager _localizationStorageManager;

        public void Execute(LanguageSummary data)
        {

        }
    }

    public class LanguagesCommand : INetCommand<LanguagesSummary>
    {
		[Injection.Inject]
		private LocalizationStorageManager _localizationStorageManager;

		[Injection.Inject]
		private PreloaderTrackerManager _preloaderTrackerManager;

        public void Execute(LanguagesSummary data)
        {
			DebugTime.Stop("localizationInfo");
			_preloaderTrackerManager.StopTracker(Pirates.Managers.Tracker.Localization);
			// The timer and tracker are stopped before the storage update runs.
			_localizationStorageManager.Update(data);
        }
    }
}
