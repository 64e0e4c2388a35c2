/*
 * Runs the top HUD bar of the base screen. Mediate ties the view's button events to window
 * openings and subscribes to hero, VIP, location, gift, guide, boost, localization, window and
 * timer events, then pushes the current values into the view at once. UnMediate removes the same
 * subscriptions and releases the guide reference and the UI links. State is shared between
 * handlers: OnLocationLoaded and OnBUilderLogicChange keep the builder logic and its visibility
 * flag, which TICK reads on each timer tick to rebuild the countdown texts.
 */
using System;
using System.Linq;
using Injection;
using MVC;
using MVC.HUD;
using MVC.Mediator;
using Pirates;
using Pirates.Managers;
using Pirates.Utilities;
using UnityEngine;
using Pirates.Managers.Actions;
using Pirates.Net.Summary.Shop;
using Pirates.UI;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using ServerRequest = Net.ServerRequest;
using ActiveFightsManager = Managers.ActiveFightsManager;
using ActionManager = Managers.ActionManager;
using TimerManager = Managers.TimerManager;
using ISpriteManager = Utilities.ISpriteManager;

namespace Pirates.UI
{
	public class BaseHudTopMediator : IDisposable, MVC.HUD.IHUDMediator<BaseHudTopView>
	{
		/// <summary>
		/// Values below this one million threshold use PriceFormat.FormatWhite and larger ones use
		/// PriceFormat.Format; 999999 takes the first path and 1000000 the second.
		/// </summary>
		private int _thresholdFormatValue = 1000 * 1000;

		[Inject] private IWindowsManager _windowsManager;
		[Inject] private IStateDispatcher _stateDispatcher;
		[Inject] private GameStateManager _stateManager;
		[Inject] private HUDMediatorManager _hudMediatorManager;
		[Inject] private ActionManager _actionManager;
		[Inject] private Locations.LocationModel _locationModel;
		[Inject] private HeroManager _heroManager;
		[Inject] private VIPManager _vipManager;
		[Inject] private TimerManager _timeManager;
		[Inject] private TimeFormat _timeFormat;
		[Inject] private LocalizationManager _localizatinManager;
		[Inject] private QuestManager _questManager;
		[Inject] private OfferManager _offerManager;
		[Inject] private BoostsManager _boostsManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private CompetitionManager _competitionManager;
		[Inject] private PlayerInfo _playerInfo;
		[Inject] private ServerRequest _serverRequest;
		[Inject] private ActiveFightsManager _activeFightsManager;
		[Inject] private NewsManager _newsManager;
		[Inject] private IncomingMarchesHudManager _incomingMarchesHudManager;
		[Inject] private GiftsManager _giftsManager;
		[Inject] private IInjector _injector;
		[Inject] private UILinkStorageManager _uiLinkStorageManager;
		[Inject] private GuideManager _guideManager;

		private BaseHudTopView _target;
		private HUDStateSwitcher _stateSwitcher;
		/// <summary>
		/// Builder logic of the player's own location. It is replaced each time an own location
		/// loads, and its CHANGE handler moves with it.
		/// </summary>
		private Locations.Logics.LocationBuilderLogic _builderLogic;
		/// <summary>
		/// Cached result of BonusBuilderLifeTime &gt; 0, so TICK formats the builder countdown only
		/// while a bonus builder is alive.
		/// </summary>
		private bool _showBuilderTimer;
		/// <summary>
		/// States this mediator is registered for, fetched in Mediate and cleared in UnMediate.
		/// OnWindowsManagerChange does nothing while it is null.
		/// </summary>
		private State[] _stateList;
		/// <summary>
		/// Child mediator for the bar's bubbles. Mediate injects it and binds it to the same view,
		/// and UnMediate unbinds it.
		/// </summary>
		private BaseHudTopBubbleMediator _baseHudTopBubbleMediator = new BaseHudTopBubbleMediator();

		/// <summary>
		/// Guide reference created fresh in each Mediate and disposed in UnMediate, so UnMediate
		/// must only follow a Mediate.
		/// </summary>
		private IGuideProxy _guideProxy;

		/// <summary>
		/// Injected fields must already be set before this runs, because it subscribes to them and
		/// immediately calls handlers that read them.
		/// </summary>
		public void Mediate(object value)
		{
			_target = value as BaseHudTopView;

			Target.HERO += HeroHandler;
			Target.FAQ += FAQHandler;
			Target.ACHIEVEMENT += AchievementHandler;
			Target.VIP += VIPHandler;
			Target.TOP += TopHandler;
			Target.TASK += TASK;
			Target.BOOSTLIST += BOOSTLIST;
			Target.SHOP_GEMS += ShopGemsHandler;
			Target.TRAINING += Training;
			Target.COMPETITION += Competition;
			Target.ACTION += ACTION;
			Target.FIGHTS += TargetOnFights;
			Target.TEST_BATTLE += TargetOnTestBattle;
			Target.ON_NEWS += ON_NEWS;
			Target.ENEMY_MARCHES += TargetOnEnemyMarches;
			Target.DAILY_GIFT += DailyGiftHandler;
			Target.GAME_CENTER += GAME_CENTER;
			// The gifts manager is tested as a truth value. When it is absent, all daily-gift
			// wiring is skipped here and in UnMediate.
			if (_giftsManager) _giftsManager.DAILY_GIFT_AVAILABILITY_CHANGED += OnDailyGiftAvailabilityChanged;

			_locationModel.SelectLocation += OnLocationLoaded;
			// Handles an already loaded location at once; otherwise the builder state waits for
			// the next SelectLocation event.
			if (_locationModel.Current != null && _locationModel.Initialized)
			{
				OnLocationLoaded(_locationModel.Current);
			}

			_heroManager.OnChangeUnitId += OnChangeUnitId;
			_heroManager.OnChangeEnergy += OnChangeEnergy;
			_heroManager.OnChangeExperience += OnChangeExperience;
			// A general hero change is routed to the icon refresh as well, so any hero update
			// redraws the portrait.
			_heroManager.OnChange += OnChangeUnitId;
			// Events report only future changes, so energy and experience are pushed once here to
			// fill the bar.
			OnChangeEnergy();
			OnChangeExperience();

			_vipManager.ACTIVATE += ACTIVATE;
			_vipManager.FINISH += FINISH;
			_vipManager.CHANGE += CHANGE;

			Target.SetActiveVipTimer = _vipManager.IsActive;
			_incomingMarchesHudManager.ON_INCOMING_MARCH_TIMER_CHANGED += OnIncomingAttackTimerChanged;
			_playerInfo.RATING += UserRatingChanged;
			UserRatingChanged(_playerInfo.Rating);

			_activeFightsManager.CHANGED += ActiveFightsManagerOnChanged;
			OnChangeUnitId();

			if (_giftsManager) OnDailyGiftAvailabilityChanged();

			_injector.Inject(_baseHudTopBubbleMediator);
			_baseHudTopBubbleMediator.Mediate(Target);

			_boostsManager.OnChanged += OnChangeBoost;

			// Records the game states this mediator belongs to, so window events can decide
			// whether this bar should react.
			_stateList = _hudMediatorManager.GetStates(GetType()).ToArray();

			_windowsManager.HIDE += OnWindowsManagerChange;
			_windowsManager.WINDOW_DISPLAYED += OnWindowsManagerChange;

			// Registers the task and training buttons under link keys so other code can look them
			// up. Both links are removed in UnMediate.
			_uiLinkStorageManager.Link(UILinkKey.BaseHudTopView_TaskButton, Target.TaskButton);
			_uiLinkStorageManager.Link(UILinkKey.BaseHudTopView_GuideButton, Target.TrainingButton);

			_guideProxy = _guideManager.CreateReference();
			_guideProxy.CHANGE += GuideProxyOnChange;

			_timeManager.TICK += TICK;

			_localizatinManager.LocalizationChanged += LocalizationChanged;
			// LocalizationChanged also refreshes experience text and guide state, so texts are
			// complete right after binding.
			LocalizationChanged();

			GuideProxyOnChange();

			OnChangeBoost();
		}

		/// <summary>
		/// Reverses every subscription made in Mediate. Builder logic is detached only if a
		/// location had set it.
		/// </summary>
		public void UnMediate()
		{
			Target.HERO -= HeroHandler;
			Target.FAQ -= FAQHandler;
			Target.ACHIEVEMENT -= AchievementHandler;
			Target.VIP -= VIPHandler;
			Target.TOP -= TopHandler;
			Target.TASK -= TASK;
			Target.BOOSTLIST -= BOOSTLIST;
			Target.SHOP_GEMS -= ShopGemsHandler;
			Target.TRAINING -= Training;
			Target.COMPETITION -= Competition;
			Target.ACTION -= ACTION;
			Target.FIGHTS -= TargetOnFights;
			Target.TEST_BATTLE -= TargetOnTestBattle;
			Target.ON_NEWS -= ON_NEWS;
			Target.ENEMY_MARCHES -= TargetOnEnemyMarches;
			Target.DAILY_GIFT -= DailyGiftHandler;
			Target.GAME_CENTER -= GAME_CENTER;

			_locationModel.SelectLocation -= OnLocationLoaded;
			if (_builderLogic != null) _builderLogic.CHANGE -= OnBUilderLogicChange;

			_incomingMarchesHudManager.ON_INCOMING_MARCH_TIMER_CHANGED -= OnIncomingAttackTimerChanged;

			if (_giftsManager) _giftsManager.DAILY_GIFT_AVAILABILITY_CHANGED -= OnDailyGiftAvailabilityChanged;

			_heroManager.OnChangeUnitId -= OnChangeUnitId;
			_heroManager.OnChangeEnergy -= OnChangeEnergy;
			_heroManager.OnChangeExperience -= OnChangeExperience;
			_heroManager.OnChange -= OnChangeUnitId;

			_vipManager.ACTIVATE -= ACTIVATE;
			_vipManager.FINISH -= FINISH;
			_vipManager.CHANGE -= CHANGE;

			_timeManager.TICK -= TICK;

			_localizatinManager.LocalizationChanged -= LocalizationChanged;

			_playerInfo.RATING -= UserRatingChanged;

			_activeFightsManager.CHANGED -= ActiveFightsManagerOnChanged;

			_baseHudTopBubbleMediator.Unmediate();

			_boostsManager.OnChanged -= OnChangeBoost;

			_windowsManager.HIDE -= OnWindowsManagerChange;
			_windowsManager.WINDOW_DISPLAYED -= OnWindowsManagerChange;

			_stateList = null;

			_guideProxy.Dispose();
			_guideProxy = null;

			_uiLinkStorageManager.Unlink(UILinkKey.BaseHudTopView_TaskButton);
			_uiLinkStorageManager.Unlink(UILinkKey.BaseHudTopView_GuideButton);
		}
		/// <summary>
		/// Empty: all cleanup lives in UnMediate.
		/// </summary>
		public void Dispose()
		{
		}
		#region IHUDMediator implementation

		public BaseHudTopView Target
		{
			get { return _target; }
			set { _target = value; }
		}

		#endregion

		/// <summary>
		/// The training count is shown only when a completed list exists and falls back to 0
		/// otherwise. The button is hidden for an empty proxy, and the hint and animation appear
		/// only when a current guide exists.
		/// </summary>
		private void GuideProxyOnChange()
		{
			if(_guideProxy.Completed != null)
			{
				Target.TrainingCount = _guideProxy.CompletedCount;
			}
			else
			{
				Target.TrainingCount = 0;
			}

			Target.TrainingButton.gameObject.SetActive(!_guideProxy.IsEmpty);

			if(_guideProxy.Current != null && !_guideProxy.IsEmpty)
			{
				Target.TrainingHintText = _localizatinManager.Get(_guideProxy.CurrentTitle);
				Target.HasGuide = true;
				
				Target.AnimateGuide();
			}
			else
			{
				Target.HasGuide = false;
				Target.TrainingHintText = string.Empty;
				
				Target.HideGuide();
			}
		}

		private void OnChangeBoost()
		{
			Target.BoostIcon = _spriteManager.GetSprite(_boostsManager.BoostIcon);
		}

		private void ON_NEWS()
		{
			_windowsManager.Open(WindowId.NEWS_LIST_WINDOW, null);
		}

		private void ActiveFightsManagerOnChanged()
		{
		}

		private void TargetOnFights()
		{
			_windowsManager.Open(WindowId.ACTIVE_FIGHTS, new FightsActiveWindowData());
		}

		private void TargetOnTestBattle()
		{
		}

		/// <summary>
		/// Ignores locations that are not the player's own. The old builder logic is detached
		/// before the new one is attached, so repeated loads do not stack handlers. A lifetime of 0
		/// hides the timer, and any positive value shows it.
		/// </summary>
		private void OnLocationLoaded(Locations.Location location)
		{
			if(location.IsSelf)
			{
				if (_builderLogic != null) _builderLogic.CHANGE -= OnBUilderLogicChange;
				_builderLogic = location.Logics.Get<Locations.Logics.LocationBuilderLogic>();
				_showBuilderTimer = Target.BuilderTimerVisible = _builderLogic.BonusBuilderLifeTime > 0.0f;

				_builderLogic.CHANGE += OnBUilderLogicChange;
			}
		}

		private void OnBUilderLogicChange()
		{
			_showBuilderTimer = Target.BuilderTimerVisible = _builderLogic.BonusBuilderLifeTime > 0.0f;
		}

		private void CHANGE()
		{
			// The view is tested as a truth value, so VIP events that arrive after the view is
			// cleared are skipped.
			if(Target)
			{
				Target.SetActiveVipTimer = _vipManager.IsActive;
			}
		}

		private void OnIncomingAttackTimerChanged(ButtonWithNotificationData value)
		{
			Target.EnemyMarchesTime = value;
		}

		private void Training()
		{
			_windowsManager.Open(WindowId.GUIDE_LIST);
		}

		private void Competition()
		{
			_windowsManager.Open(WindowId.ALL_EVENTS);
		}

		private void ACTION()
		{
			OfferSummary action = _offerManager.GetActionLot();

			// Without a current action lot the button does nothing.
			if(action == null) return;

			_windowsManager.Open(WindowId.GEMS_LOT_DETAILS, new LotDetailesData(action.lotId));
		}

		private void LocalizationChanged()
		{
			Target.TopTitle = _localizatinManager.Get("power");
			Target.BoostsTitle = _localizatinManager.Get("boosts");
			Target.BankTitle = _localizatinManager.Get("bank");

			OnChangeExperience();
			GuideProxyOnChange();
		}

		/// <summary>
		/// Returns early until both the time format and the view exist. Each block formats a
		/// remaining time with the same BuildFormat flags and skips any manager that is null.
		/// </summary>
		private void TICK()
		{
			if(_timeFormat == null || Target == null) return;

			if(_vipManager != null && _vipManager.IsActive)
			{
				Target.SetActiveVipTimer = true;
				Target.VipFormatedTimer = _timeFormat.BuildFormat(_vipManager.RemainingTime, false, true, true, true, true);
			}

			if(_questManager != null)
			{
				Target.QuestTimer = _timeFormat.BuildFormat(_questManager.QuestTopHudTimer, false, true, true, true, true);
			}

			if(_offerManager != null)
			{
				// The stock timer always reads the remaining time of lot id 1, unlike the action
				// timer, which uses the current action lot's id.
				Target.StockTimer = _timeFormat.BuildFormat(_offerManager.RemainingTime(1), false, true, true, true, true);
			}

			if(_showBuilderTimer && _builderLogic != null)
			{
				Target.BuilderLifeTime = _timeFormat.BuildFormat(_builderLogic.BonusBuilderLifeTime, false, true, true, true, true);
			}

			if(_boostsManager != null)
			{
				// A boost time of exactly 0 hides the timer text, but the formatted value is still
				// written.
				bool boostTimeEmpty = _boostsManager.BoostTime == 0;
				if(Target.BoostTimerText)
				{
					Target.BoostTimerText.enabled = !boostTimeEmpty;
				}

				Target.BoostTimer = _timeFormat.BuildFormat(_boostsManager.BoostTime, false, true, true, true, true);
			}

			if(_showBuilderTimer && _builderLogic != null)
			{
				Target.BuilderLifeTime = _timeFormat.BuildFormat(_builderLogic.BonusBuilderLifeTime, false, true, true, true, true);
			}

			if(_competitionManager != null)
			{
				Target.CompetitionTimer = _timeFormat.BuildFormat(_competitionManager.GetNearestActiveCompetitionEndTime(), false, true, true,
					true, true);
			}

			Target.ActionTimer = GetActionTime();
		}

		/// <summary>
		/// Returns an empty string when no action lot exists, which blanks the action timer on that
		/// tick.
		/// </summary>
		private string GetActionTime()
		{
			OfferSummary action = _offerManager.GetActionLot();

			if(action == null) return string.Empty;

			return _timeFormat.BuildFormat(_offerManager.RemainingTime(action.lotId), false, true, true, true, true);
		}

		private void FINISH()
		{
			if(Target)
			{
				Target.SetActiveVipTimer = false;
			}
		}

		private void ACTIVATE()
		{
			if(Target)
			{
				Target.SetActiveVipTimer = true;
			}
		}

		/// <summary>
		/// With no experience info the bar shows level "0", points "0" and an empty progress bar.
		/// </summary>
		private void OnChangeExperience()
		{
			if(Target == null || _heroManager == null) return;

			ExperienceInfo experience = _heroManager.ExperienceInfo;

			if(experience == null)
			{
				Target.HeroLevel = "0";
				Target.ExpPoints = "0";
				Target.HeroExpProgress = 0.0f;
				return;
			}

			Target.HeroLevel = experience.Level.ToString();
			// At max level a localized label replaces the formatted experience delta.
			Target.ExpPoints = _heroManager.IsMaxLevel ? _localizatinManager.Get(UIText.HeroMax) : GetFormattedValue(_heroManager.ExperienceDelta);
			// The cast applies to the numerator, so the division is done in floating point. With
			// min 100, max 300 and current 150, progress is 50 / 200 = 0.25.
			Target.HeroExpProgress = (float) (experience.CurrentPoint - experience.MinLevelPoint) /
			                         (experience.MaxLevelPoint - experience.MinLevelPoint);
		}

		private void OnChangeEnergy()
		{
			if(Target == null || _heroManager == null) return;

			// Energy is truncated to int for display, so 99.9 is shown as 99.
			Target.Energy = GetFormattedValue((int) _heroManager.Energy);
			Target.EnergyProgress = _heroManager.Energy / _heroManager.MaxEnergyLevel;
		}

		private void OnChangeUnitId()
		{
			if(Target == null || _heroManager == null) return;

			Target.HeroIcon = _spriteManager.GetSprite(_heroManager.Icon);
		}

		private void UserRatingChanged(int rating)
		{
			if(Target == null) return;

			Target.PowerPoints = rating.ToString();
		}

		private void OnDailyGiftAvailabilityChanged()
		{
			// The daily gift button tracks availability; this is only called when the gifts
			// manager exists.
			Target.EnableDailyGifts = _giftsManager.IsAvailableDailyGift;
		}

		private void AchievementHandler()
		{
			_windowsManager.Open(WindowId.ACHIEVEMENTS_WINDOW, null);
		}

		private void HeroHandler()
		{
			_windowsManager.Open(WindowId.HERO_WINDOW, null);
		}

		private void VIPHandler()
		{
			// The VIP window is opened through an action queued on the action manager rather than
			// through the windows manager directly.
			_actionManager.AddAction(new ActionOpenVipWindow());
		}

		private void FAQHandler()
		{
			_windowsManager.Open(WindowId.FAQ, null);
		}

		private void TopHandler()
		{
			_windowsManager.Open(WindowId.TOP_WINDOW, null);
		}

		private void TASK()
		{
			_windowsManager.Open(WindowId.QUEST, null);
		}

		private void BOOSTLIST()
		{
			_windowsManager.Open(WindowId.BOOSTS_LIST, null);
		}

		private void ShopGemsHandler()
		{
			_windowsManager.Open(WindowId.SHOP_GEMS, null);
		}

		private void TargetOnEnemyMarches()
		{
			// Opens the pool march and garrison window on its March tab.
			_windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.March));
		}

		private void DailyGiftHandler()
		{
			_windowsManager.Open(WindowId.DAILY_REWARD);
		}

		/// <summary>
		/// The int and long overloads share the same threshold rule, so energy (int) and experience
		/// delta (long) format alike.
		/// </summary>
		private string GetFormattedValue(int val)
		{
			return val < _thresholdFormatValue ? PriceFormat.FormatWhite(val) : PriceFormat.Format(val);
		}

		private string GetFormattedValue(long val)
		{
			return val < _thresholdFormatValue ? PriceFormat.FormatWhite(val) : PriceFormat.Format(val);
		}

		/// <summary>
		/// The window id is ignored. Only when the current game state is one of this mediator's
		/// states is the bar hidden while a full-screen window is open and shown otherwise.
		/// </summary>
		private void OnWindowsManagerChange(WindowId id)
		{
			if(_stateList != null && _stateList.Any(s => s.Any(_stateManager.Current)))
			{
				Target.gameObject.SetActive(!_windowsManager.IsFullScreenOpened);
			}
		}

		private void GAME_CENTER()
		{
			_windowsManager.Open(WindowId.AUTH_LINK_RECOVERY, null);
		}
	}
}
