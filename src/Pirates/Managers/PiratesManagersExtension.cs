/*
 * Creates the game's core managers and installs them into the context, one Install call each. They
 * cover storage, player data, audio, locations, purchasing, mail, clans, chat, heroes, quests and
 * notifications, plus the Pirates utility classes and some UI configurators. Most entries are
 * instances constructed right here in the written order, starting with StorageDataManager.
 * TutorialManager and GuideManager are installed by type, and UIInfoManager alone is linked to an
 * interface.
 */
using System;
using UnityEngine;
using MVC;
using Common.Utilities;
using Pirates.Managers;
using UnityEngine.UI;
using Injection;
using Processors;
using Utilities;
using Pirates;

namespace Pirates.Managers
{
	public class PiratesManagersExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			// This is the first Install call in the method, so the storage manager reaches the
			// context before any other object created here.
			context.Install(new StorageDataManager());
			context.Install(new QualityManager());
			context.Install(new CraftManager());
			context.Install(new TopManager());
			context.Install(new BuffManager());
			context.Install(new PlayerOptions());
			context.Install(new PlayerProfile());
			context.Install(new PlayerInfo());
			context.Install(new PreloaderTrackerManager());
			// The global:: qualifier resolves ServerData from the root namespace, bypassing any
			// lookup through the enclosing Pirates namespaces.
			context.Install(new global::ServerData());
			context.Install(new AudioManager());
			context.Install(new LocationStateHandler());
			context.Install(new StateMusicManager());
			context.Install(new ShieldManager());
			// Inside namespace Pirates.Managers, a bare Managers would bind to Pirates.Managers
			// itself, so global:: is needed to reach the top-level Managers namespace.
			context.Install(new global::Managers.ActionManager());
			context.Install(new ValidationManager());
			// Integration types are written with their namespace because this file has no using
			// directive for Integration.
			context.Install(new Integration.PurchaseManager());
			context.Install(new Integration.PurchaseTrackedManager());
			context.Install(new PreloaderManager());
			context.Install(new Integration.MobileTrackedManager());
			context.Install(new Locations.LocationModel());
			context.Install(new ItemManager());
			context.Install(new CacheManager());
			context.Install(new AuthManager());
			context.Install(new LevelManager());
			context.Install(new MailManager());
			context.Install(new ThingsManager());
			context.Install(new ServerAuthManager());
			context.Install(new MailChainManager());
			context.Install(new ClanManagerOld());
			context.Install (new ClanManager());
			context.Install(new ClanHelpManager());
			context.Install(new ClanWallManager());
			context.Install(new BaseConstructorManager());
			context.Install(new BattleReportManager());
			context.Install(new SupportManager());
			context.Install(new LocalizationStorageManager());
			context.Install(new LocalizationManager());
			context.Install(new FriendManager());
			context.Install(new ChatManager());
			context.Install(new MutedUsersManager());
			context.Install(new PopupDonateMenuManager());
			context.Install(new UserRewardManager());
			context.Install(new ChangeNameManager());
			context.Install(new ShieldManager());
			context.Install(new ReinforcementTimeManager());
			context.Install(new FriendRequestManager());
			context.Install(new LocalPushNotification());
			context.Install(new LinkDeviceManager());
			context.Install(new BoatPointsManager());
			context.Install(new UserActiveBonusesManager());
			context.Install(new HeroManager());
			context.Install(new HeroInventoryManager());
			context.Install(new CardManager());
			context.Install(new SettingsManager());
			context.Install(new GerbRenderManager());
			context.Install(new GerbManager());
			context.Install(new UserProfileManager());
			context.Install(new InitializationManager());
			context.Install(new NewsManager());
			context.Install(new GreetingNewsManager());
			context.Install(new OnlineCompanyManager());
			context.Install(new LockScreenManager());
			context.Install(new VIPManager());
			context.Install(new QuestManager());
			context.Install(new SystemMailManager());
			context.Install(new ProgressManager());
			context.Install(new RuneManager());
			context.Install(new BoostsManager());
			// A using directive imports types, not nested namespaces, and with using System a bare
			// Console would name System.Console, so the full path is written out.
			context.Install(new Common.Utilities.Console.ConsoleSelector());
			context.Install(new NetLogManager());
			context.Install(new OfferManager());
			context.Install(new Pirates.Utilities.TimeFormat());
			// The utilities' static [Inject] fields are filled when their instance is injected here.
			context.Install(new Pirates.Utilities.PriceConvertor());
			context.Install(new Pirates.Utilities.BuilderUtilites());
			context.Install(new Pirates.Utilities.WallUtilites());
			context.Install(new Pirates.Utilities.UnitUtilites());
			context.Install(new Pirates.Utilities.ItemStorageUtilites());
			context.Install(new RequirementManager());
			context.Install(new TroopsManager());
			context.Install(new OfflineManager());
			context.Install(new OfflineCompanyManager());
			context.Install(new CompetitionManager());
			context.Install(new PostManager());
			context.Install(new UILinkStorageManager());
			context.Install(new GiftsManager());
			context.Install(new global::Managers.ActiveFightsManager());
			context.Install(new Integration.PlayServiceManager());
			context.Install(new Integration.FacebookServiceManager());
			context.Install(new Integration.LinkedPlatformManager());
			context.Install(new StatisticsManager());
			context.Install(new GameSoundManager());
			context.Install(new Pirates.UI.Components.ReportConfigurator());
			context.Install(new Pirates.UI.Components.SystemMessageConfigurator());
			context.Install(new ShowReceivedRewardManager());
            context.Install(new ApplicationReconnectionManager());
			context.Install(new ExitManager());
            context.Install(new Locations.LocationModelManager());
            context.Install(new LocalNotificationSettingsManager());
			context.Install(new CrossPlatformLocalNotification()); 
			context.Install(new CrossPlatformNotificationManager());
			context.Install(new AndroidNotificationHelperManager());
			context.Install(new AchievementManager());
			// The tutorial and guide managers are passed as Type objects instead of instances
			// built in this method.
			context.Install(typeof(Tutorial.TutorialManager));
			context.Install(typeof(GuideManager));
			// This is the only entry in the method given an interface link; the new UIInfoManager
			// is registered as IUIInfoManager with no name.
			context.Install(new Context.Link(new UIInfoManager(), typeof(IUIInfoManager)));
		}

		
		
	}
}
