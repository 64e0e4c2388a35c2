/*
 * Drives the bottom bar of the base HUD. Mediate takes a BaseHudBottomView and wires its button
 * events to handlers that open windows or queue map and clan actions. It also subscribes to
 * clan-help, localization, game-state, window and timer events, so the view's labels, help button,
 * chest timer and layout follow game data. It creates a process-panel mediator and reuses a chat
 * mediator and a bubble mediator, handing each its part of the view. UnMediate undoes the same
 * subscriptions and links, so the two must be called as a pair on the same view, with Mediate
 * first.
 */
using System;
using System.Linq;
using Locations;
using Locations.Managers;
using Map;
using MVC;
using MVC.HUD;
using MVC.Mediator;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.Windows;
using Pirates.Utilities;

namespace Pirates.UI
{
    public class BaseHudBottomMediator : IDisposable, IMediator, IHUDMediator<BaseHudBottomView>, IMediator<BaseHudBottomView>
    {
        [Injection.Inject] private IWindowsManager _windowsManager;
        [Injection.Inject] private IStateDispatcher _stateDispatcher;
        [Injection.Inject] private GameStateManager _stateManager;
        [Injection.Inject] private HUDMediatorManager _hudMediatorManager;
        [Injection.Inject] private global::Managers.ActionManager _actionManager;
        [Injection.Inject] private LocationModel _locationModel;
        [Injection.Inject] private MapManager _mapManager;
        [Injection.Inject] private Injection.IInject _injector;
        [Injection.Inject] private LocalizationManager _localizationManager;
        [Injection.Inject] private PlayerInfo _playerInfo;
        [Injection.Inject] private UILinkStorageManager _uiLinkStorageManager;
        [Injection.Inject] private ClanHelpManager _clanHelpManager;
        [Injection.Inject] private GiftsManager _giftManager;
        [Injection.Inject] private global::Managers.TimerManager _timeManager;
        [Injection.Inject] private TimeFormat _timeFormat;

        private BaseHudBottomView _target;
        /// <summary>
        /// HUD states this mediator is registered for, loaded from the HUD mediator manager in
        /// Mediate and cleared in UnMediate; ShowHud reads it, so while it is null the bar's
        /// visibility is left alone.
        /// </summary>
        private State[] _stateList;
        private ProcessPanelMediator _processPanelMediator;
        /// <summary>
        /// Built once per mediator instance and mediated again on every Mediate call, unlike the
        /// process-panel mediator, which is recreated each time.
        /// </summary>
        private BaseHudChatMediator _chatMediator = new BaseHudChatMediator();
        private BaseHudBottomBubbleMediator _bubbleMediator = new BaseHudBottomBubbleMediator();

        public void Mediate(object value)
        {
            // The cast yields null for any other type; the event subscriptions below use Target
            // without a check, so a BaseHudBottomView is expected here.
            _target = value as BaseHudBottomView;
            Target.MAP += MapHandler;
            Target.OBJECTS += ObjectsHandler;
            Target.MAIL += MailHandler;
            Target.CLAN += ClanHandler;
            Target.MENU += MenuHandler;
            Target.SHOP += ShopBuildingsHandler;
            Target.CHAT += ChatHandler;
            Target.TO_BASE += ToBaseHandler;
            Target.MAP_WORLD += MapWorldHandler;
            Target.CAPTAINS_CHEST += CaptainsChestHandler;
            Target.TRAIN_UNIT += TrainHandler;
            Target.ACTIVE_HELPS += ActiveHelpsHandler;

            // A fresh process-panel mediator is made, injected and initialized on each Mediate,
            // then given the view's progress panel; UnMediate disposes it and clears the field.
            _processPanelMediator = new ProcessPanelMediator();
            _injector.Inject(_processPanelMediator);
            _processPanelMediator.Initialize();

            _injector.Inject(_chatMediator);
            if (_target != null)
            {
                _chatMediator.Mediate(_target.ChatView);
            }

            if (_processPanelMediator != null && Target != null)
            {
                _processPanelMediator.ProgressPanelView = Target.ProgressPanelView;
            }

            // Registers the view and three of its buttons under UI link keys so they can be looked
            // up by key; UnMediate removes all four keys.
            _uiLinkStorageManager.Link(UILinkKey.BaseHudBottomView, Target);
            _uiLinkStorageManager.Link(UILinkKey.BaseHudBottomView_BaseButton, Target.BaseButton);
            _uiLinkStorageManager.Link(UILinkKey.BaseHudBottomView_ShopBuildingsButton, Target.ShopBuildingsButton);
            _uiLinkStorageManager.Link(UILinkKey.BaseHudBottomView_TrainButton, Target.TrainButton);

            _clanHelpManager.HELP += OnHelpAdd;
            _clanHelpManager.HELPS += OnHelpsAdd;
            _clanHelpManager.REMOVE_HELP += OnHelpRemove;

            // Subscribing and then calling the handler once fills the labels in the current
            // language right away, not only after the next language change.
            _localizationManager.LocalizationChanged += LocalizationChanged;
            LocalizationChanged();

            _stateManager.CHANGE += StateManagerOnChange;

            _injector.Inject(_bubbleMediator);
            _bubbleMediator.Mediate(Target);

            // Loaded before the window-manager subscriptions below, so ShowHud already has the
            // state list when the first HIDE or WINDOW_DISPLAYED event arrives.
            _stateList = _hudMediatorManager.GetStates(GetType()).ToArray();

            _windowsManager.HIDE += OnWindowsManagerChange;
            _windowsManager.WINDOW_DISPLAYED += OnWindowsManagerChange;

            // Sets the help button from the current count, since the clan-help events only report
            // later changes.
            CheckActiveHelps();

            _timeManager.TICK += TICK;
        }

        /// <summary>
        /// Reverses Mediate: it detaches view events, disposes the process-panel mediator, and
        /// releases manager subscriptions, link keys and child mediators. Once _stateList is
        /// cleared ShowHud returns false, so window events no longer change the bar's visibility.
        /// </summary>
        public void UnMediate()
        {
            Target.MAP -= MapHandler;
            Target.OBJECTS -= ObjectsHandler;
            Target.MAIL -= MailHandler;
            Target.CLAN -= ClanHandler;
            Target.MENU -= MenuHandler;
            Target.SHOP -= ShopBuildingsHandler;
            Target.CHAT -= ChatHandler;
            Target.TO_BASE -= ToBaseHandler;
            Target.MAP_WORLD -= MapWorldHandler;
            Target.CAPTAINS_CHEST -= CaptainsChestHandler;
            Target.TRAIN_UNIT -= TrainHandler;
            Target.ACTIVE_HELPS -= ActiveHelpsHandler;

            if (_processPanelMediator != null)
            {
                _processPanelMediator.Dispose();
                _processPanelMediator = null;
            }

            // Uses the object's implicit bool conversion, so the unsubscribe is skipped when that
            // conversion reports false.
            if (_localizationManager)
            {
                _localizationManager.LocalizationChanged -= LocalizationChanged;
            }

            _stateManager.CHANGE -= StateManagerOnChange;

            _uiLinkStorageManager.Unlink(UILinkKey.BaseHudBottomView_BaseButton);
            _uiLinkStorageManager.Unlink(UILinkKey.BaseHudBottomView_ShopBuildingsButton);
            _uiLinkStorageManager.Unlink(UILinkKey.BaseHudBottomView_TrainButton);
            _uiLinkStorageManager.Unlink(UILinkKey.BaseHudBottomView);

            _clanHelpManager.HELP -= OnHelpAdd;
            _clanHelpManager.HELPS -= OnHelpsAdd;
            _clanHelpManager.REMOVE_HELP -= OnHelpRemove;

            _bubbleMediator.Unmediate();

            _chatMediator.UnMediate();

            _windowsManager.HIDE -= OnWindowsManagerChange;
            _windowsManager.WINDOW_DISPLAYED -= OnWindowsManagerChange;

            _stateList = null;

            _timeManager.TICK -= TICK;
        }

        /// <summary>
        /// Holds nothing to release; teardown happens in UnMediate.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// All three clan-help events (one request added, a batch added, one request removed) lead
        /// to the same recount, so their arguments are ignored.
        /// </summary>
        private void OnHelpAdd(ClanHelpRequestSummary obj)
        {
            CheckActiveHelps();
        }

        private void OnHelpRemove(long requestId)
        {
            CheckActiveHelps();
        }

        private void OnHelpsAdd()
        {
            CheckActiveHelps();
        }

        /// <summary>
        /// Both state arguments are ignored: the layout is picked from whether the map manager
        /// reports the map open, Map when it does and Base otherwise.
        /// </summary>
        private void StateManagerOnChange(State previous, State current)
        {
            if (_mapManager.IsMapOpened)
            {
                Target.SetState(BaseHudBottomView.States.Map);
            }
            else
            {
                Target.SetState(BaseHudBottomView.States.Base);
            }
        }

        public BaseHudBottomView Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Each label is fetched by key on every call. World is set to the "arch" text here, and
        /// MapWorldHandler later switches it between the "map" and "arch" texts.
        /// </summary>
        private void LocalizationChanged()
        {
            Target.Map = _localizationManager.Get("map");
            Target.Items = _localizationManager.Get("items");
            Target.Mail = _localizationManager.Get("mail");
            Target.Clan = _localizationManager.Get(UIText.Clan);
            Target.Menu = _localizationManager.Get("menu");
            Target.Shop = _localizationManager.Get("store");
            Target.Base = _localizationManager.Get("location");
            Target.World = _localizationManager.Get("arch");
            Target.Train = _localizationManager.Get("troops");
        }

        /// <summary>
        /// The button shows only while the clan-help manager counts at least one help from another
        /// user; a count of 0 hides it.
        /// </summary>
        private void CheckActiveHelps()
        {
            Target.ActiveHelpsButtonActive = _clanHelpManager.AnotherUserHelpsCount > 0;
        }

        private void CaptainsChestHandler()
        {
            _windowsManager.Open(WindowId.CAPTAINS_CHEST);
        }

        private void ActiveHelpsHandler()
        {
            _windowsManager.Open(WindowId.CLAN_HELP);
        }

        /// <summary>
        /// Toggles between the two map views. From the archipelago it queues ActionOpenWorld and
        /// sets the button text to "map". From the world it queues ActionOpenMap for the user's
        /// server and sets the text to "arch". When neither is open, nothing happens.
        /// </summary>
        private void MapWorldHandler()
        {
            if (_mapManager.IsArchipelagoOpened)
            {
                Target.World = _localizationManager.Get("map");
                _actionManager.AddAction(new ActionOpenWorld());
            }
            else if (_mapManager.IsWorldOpened)
            {
                Target.World = _localizationManager.Get("arch");
                _actionManager.AddAction(new ActionOpenMap(_mapManager.UserServerId, true));
            }
        }

        private void ToBaseHandler()
        {
            _mapManager.Close();
        }

        /// <summary>
        /// Cancels the current location's build manager before queuing the map-open action for the
        /// user's server; with no current location it only queues the action.
        /// </summary>
        private void MapHandler()
        {
            Location location = _locationModel.Current;
            if (location != null)
            {
                LocationBuildManager buildManager = location.Managers.Get<LocationBuildManager>();
                buildManager.Cancel();
            }
            _actionManager.AddAction(new ActionOpenMap(_mapManager.UserServerId, true));
        }

        private void MailHandler()
        {
            _windowsManager.Open(WindowId.POST, null);
        }

        private void ObjectsHandler()
        {
            _windowsManager.Open(WindowId.OBJECTS_WINDOW, null);
        }

        private void ShopBuildingsHandler()
        {
            _windowsManager.Open(WindowId.BUILDING_SHOP, null);
        }

        private void MenuHandler()
        {
            _windowsManager.Open(WindowId.MENU_WINDOW, null);
        }

        private void ChatHandler()
        {
            _windowsManager.Open(true, WindowId.CLAN_CHAT, null);
        }

        private void ClanHandler()
        {
            _actionManager.AddAction(new ActionOpenClanWindow(ClanCreateTabId.SEARCH));
        }

        private void TrainHandler()
        {
            _windowsManager.Open(WindowId.SELECT_FOR_CREATE_TROOPS, null);
        }

        /// <summary>
        /// Serves window hide and display events alike. While ShowHud holds, the bar is deactivated
        /// whenever a full-screen window is open and reactivated once none is; otherwise its active
        /// state is left as it is.
        /// </summary>
        private void OnWindowsManagerChange(WindowId id)
        {
            if (ShowHud)
            {
                Target.gameObject.SetActive(!_windowsManager.IsFullScreenOpened);
            }
        }

        private void TICK()
        {
            CaptainChestTimerHandler();
        }

        /// <summary>
        /// Runs on each timer tick. With a remaining time of 90, the timer text is shown and
        /// rebuilt and the chest animation flag is set to false. At 0 or below, the timer is
        /// hidden, its text keeps the last value and the animation flag is set to true.
        /// </summary>
        private void CaptainChestTimerHandler()
        {
            bool isRunning = _giftManager.CaptainChestRemainingTime > 0f;
            Target.SetActiveCaptainChestTimer = isRunning;
            if (isRunning)
            {
                Target.CaptainChestTimer = _timeFormat.BuildFormat(_giftManager.CaptainChestRemainingTime, false, true, true, true, true);
            }
            Target.EnableAnimationChestButton = !isRunning;
        }

        /// <summary>
        /// True only when the current game state is not MAP_ARCHIPELAGO, the state list is loaded,
        /// and at least one listed State's Any check accepts the current game state.
        /// </summary>
        public bool ShowHud
        {
            get
            {
                GameState state = _stateManager.Current;
                return state != GameState.MAP_ARCHIPELAGO
                    && _stateList != null
                    && _stateList.Any(s => s.Any(state));
            }
        }
    }
}
