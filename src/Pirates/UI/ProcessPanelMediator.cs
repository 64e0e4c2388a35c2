/*
 * Connects one ProgressPanelView to the game's managers and keeps it in step with them. Assigning
 * ProgressPanelView first detaches every handler from the previous view and managers, then wires
 * the new view: it hands over the time format and localized strings and sprites, subscribes to
 * timer, localization, clan, fight, window and process events, and asks ProgressManager to report
 * missed processes. Timer ticks redraw the view unless a full-screen window is open. Each new
 * process gets its attack, clan and help-request flags before it is added. Building selection in
 * the user's location collapses the panel, and unselecting restores it.
 */
using Pirates.Managers;
using Pirates.Net;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.ProgressPanel;
using System;
using Utilities.ExtensionsMethods;

namespace Pirates.UI
{
    /// <summary>
    /// Progress panel mediator
    /// </summary>
    public sealed class ProcessPanelMediator : IDisposable
    {
        [Injection.Inject]
        LocalizationManager _localizationManager;

        [Injection.Inject]
        ProgressManager _progressManager;

        [Injection.Inject]
        global::Managers.TimerManager _timerManager;

        [Injection.Inject]
        Utilities.TimeFormat _timeFormat;

        [Injection.Inject]
        global::Utilities.ISpriteManager _spriteManager;

        [Injection.Inject]
        UILinkStorageManager _uiLinkStorageManager;

        [Injection.Inject]
        PlayerInfo _playerInfo;

        [Injection.Inject]
        ClanHelpManager _clanHelpManager;

        [Injection.Inject]
        Locations.LocationModel _locationModel;

        [Injection.Inject]
        Map.MapManager _mapManager;

        [Injection.Inject]
        IWindowsManager _windowManager;

        [Injection.Inject]
        global::Managers.ActiveFightsManager _activeFightsManager;

        [Injection.Inject]
        INotificationManager _notificationManager;

        /// <summary>
        /// Not injected: taken from the user's location in LocationModelLoading, so it stays null
        /// until that location has loaded.
        /// </summary>
        Locations.Managers.LocationSelectManager _locationSelectManager;

        /// <summary>
        /// The user's location whose Unload event this mediator is subscribed to; null when none is
        /// bound.
        /// </summary>
        Locations.Location _location;

        // need for next right status
        bool _previousToggleCondition;

        /// <summary>
        /// True only while LocationSelectManagerSelect runs HideAndSetSmallView; any UNSELECT
        /// handled during that window is ignored.
        /// </summary>
        bool _protectValue;

        ProgressPanelView _progressPanelView;

        /// <summary>
        /// Builds a new entities object on every call, so a localization change is picked up by
        /// calling it again. It throws if the localization manager was not injected.
        /// </summary>
        ProgressPanelEntities GetProgressPanelEntitiesProp()
        {
            var values = new ProgressPanelEntities();

            if (_localizationManager == null)
            {
                throw new NullReferenceException("Localizatin manager is null");
            }

            // localizations
            values.ResearchUpgrade = _localizationManager.Get(UIText.ResearchUpgrade);
            values.BldngConstruction = _localizationManager.Get("bldng_construction");
            values.BldngUpgrade = _localizationManager.Get("bldng_upgrade");
            values.BldngChType = _localizationManager.Get("bldng_ch_type");
            values.UnitCreation = _localizationManager.Get("unit_creation");
            values.ArtifCreation = _localizationManager.Get("artif_creation");
            values.UnitHeal = _localizationManager.Get("unit_heal");
            values.March = _localizationManager.Get("arch_marche_outgoing");
            values.ReturnedMarch = _localizationManager.Get("arch_marche_return");
            values.SpeedUp = _localizationManager.Get("speed_up");
            values.ClanHelp = _localizationManager.Get("clan_help");
            values.Free = _localizationManager.Get("free");
            values.Expand = _localizationManager.Get("expand");
            values.Collapse = _localizationManager.Get("collapse");

            // icons
            values.ButtonBackgrounds = new UnityEngine.AsyncSprite[3]
            {
                _spriteManager.GetSprite("button_green_decor"),
                _spriteManager.GetSprite("button_blue_decor"),
                _spriteManager.GetSprite("button_orange_decor"),
            };

            // Order must match ProcessView.GetIconSprite: index 1 serves all three building
            // process types and index 6 serves both March and ReturnedMarch.
            values.ProcessIcons = new UnityEngine.AsyncSprite[7]
            {
                _spriteManager.GetSprite("process_research"),
                _spriteManager.GetSprite("process_build"),
                _spriteManager.GetSprite("process_unit"),
                _spriteManager.GetSprite("process_craft"),
                _spriteManager.GetSprite("process_heal"),
                _spriteManager.GetSprite("process_point"),
                _spriteManager.GetSprite("process_march")

            };
            return values;
        }

        public ProgressPanelView ProgressPanelView
        {
            get
            {
                return _progressPanelView;
            }
            // Any current view is detached before the new one is wired, so a view is never
            // subscribed twice. Null, or a destroyed Unity object (which tests false), only
            // detaches.
            set
            {
                if (_progressPanelView != null)
                {
                    _progressPanelView.OnButtonClick -= OnButtonClick;
                    _progressPanelView.OnItemClick -= OnItemClick;
                    _progressPanelView.OnToggleClick -= OnToggleClick;

                    _timerManager.TICK -= TICK;
                    _localizationManager.LocalizationChanged -= LocalizationChanged;

                    _playerInfo.CLAN_ID -= ClanIdChanged;
                    _clanHelpManager.HELP -= ClanHelpManagerHelp;
                    _progressManager.OnAddProcess -= OnAddProcess;
                    _progressManager.OnReloadLocation -= OnReloadLocation;
                    _locationModel.Loading -= LocationModelLoading;
                    _windowManager.OPEN -= _windowManager_OPEN;
                    _windowManager.HIDE -= _windowManager_HIDE;
                    _activeFightsManager.CHANGED -= ActiveFightsManagerCHANGED;
                    // Drops the location Unload handler and the select manager's SELECT and
                    // UNSELECT handlers together with the view's other subscriptions.
                    LocationUnload(_location);
                    _progressPanelView = null;
                }

                _progressPanelView = value;

                if (_progressPanelView)
                {
                    _progressPanelView.OnButtonClick += OnButtonClick;
                    _progressPanelView.OnItemClick += OnItemClick;
                    _progressPanelView.OnToggleClick += OnToggleClick;

                    _progressPanelView.TimeFormat = _timeFormat;
                    _progressPanelView.ProgressPanelEntities = GetProgressPanelEntitiesProp();
                    _progressPanelView.ToggleCondition = true;

                    _timerManager.TICK += TICK;
                    _localizationManager.LocalizationChanged += LocalizationChanged;
                    _playerInfo.CLAN_ID += ClanIdChanged;

                    _clanHelpManager.HELP += ClanHelpManagerHelp;

                    // Subscribing first means that any OnAddProcess raised by AddMissedProcess
                    // already reaches this mediator.
                    _progressManager.OnAddProcess += OnAddProcess;
                    _progressManager.AddMissedProcess();
                    _progressManager.OnReloadLocation += OnReloadLocation;
                    _windowManager.OPEN += _windowManager_OPEN;
                    _windowManager.HIDE += _windowManager_HIDE;
                    _activeFightsManager.CHANGED += ActiveFightsManagerCHANGED;

                    // force add location when binding on loaded user location 
                    if (_locationModel.User != null)
                    {
                        LocationModelLoading(_locationModel.User);
                    }
                    else
                    {
                        _locationModel.Loading += LocationModelLoading;
                    }
                }
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Assigning null runs the detach branch of the ProgressPanelView setter before the
        /// first-action-button link is removed.
        /// </summary>
        public void Dispose()
        {
            ProgressPanelView = null;

            _uiLinkStorageManager.Unlink(UILinkKey.ProgressPanelView_FirstProcessActionButton);
        }

        private void _windowManager_HIDE(WindowId obj)
        {
            // Any hide clears the flag, even if another full-screen window is still open.
            isWindowOpen = false;
        }

        private void _windowManager_OPEN(WindowId obj)
        {
            // Set from the window manager's full-screen state rather than from the opened window,
            // so a non-full-screen window leaves ticks running.
            isWindowOpen = _windowManager.IsFullScreenOpened;
        }

        private void LocalizationChanged()
        {
            _progressPanelView.ProgressPanelEntities = GetProgressPanelEntitiesProp();
        }

        /// <summary>
        /// Removes the first-action-button link and then calls the view's own Dispose.
        /// </summary>
        private void OnReloadLocation()
        {
            _uiLinkStorageManager.Unlink(UILinkKey.ProgressPanelView_FirstProcessActionButton);
            ProgressPanelView.Dispose();
        }

        private void OnItemClick(Process process)
        {
            process.ParentManager.ShowProcessWindow(process.ObjectID);
        }

        /// <summary>
        /// Condition is written by ProcessView.GetButtonName whenever the button label refreshes,
        /// so the action taken matches the label shown at click time.
        /// </summary>
        private void OnButtonClick(Process process)
        {
            if (!process)
            {
                return;
            }

            switch (process.Condition)
            {
                case ProcessCondition.FreeFinish:
                    process.ParentManager.FinishProcess(process.ObjectID);
                    break;
                case ProcessCondition.SpeedUp:
                    // A speed-up is refused with an error notification while the base is under
                    // attack. ProcessView also greys the button in that state.
                    if (process.IsUnderAttack)
                    {
                        _notificationManager.NotifyError("err_battle_on_base");
                    }
                    else
                    {
                        process.ParentManager.SpeedUp(process.ObjectID, process.IRemainingTime);
                    }
                    break;
                case ProcessCondition.ClanHelp:
                    process.ParentManager.ClanHelp(process.ObjectID);
                    break;
            }
        }

        private void OnToggleClick(bool isOn)
        {
            // The view width follows the toggle state, so this call can both widen and narrow it.
            _progressPanelView.WideView = isOn; 
            // Expanding the panel saves the current building selection and unselects it.
            // Collapsing restores and reselects it.
            if (_locationSelectManager != null)
            {
                if (isOn)
                {
                    _locationSelectManager.SaveState();
                    _locationSelectManager.Unselect(false);
                }
                else
                {
                    _locationSelectManager.RestoreAndSelectState();
                }
            }
        }

        /// <summary>
        /// Set by the window manager handlers; while it is true, TICK skips view updates.
        /// </summary>
        bool isWindowOpen = false;

        private void TICK()
        {
            if (!isWindowOpen)
                _progressPanelView.UpdateProcessView(_mapManager.IsMapOpened);
        }

        private void OnAddProcess(Process process)
        {
            // Nothing is added for a null process, a process without a timer, or one whose
            // remaining time is exactly 0.
            if (process == null || process.IRemainingTime == null || process.IRemainingTime.RemainingTime == 0f)
            {
                return;
            }

            // Attack and clan flags are copied once here. Later changes reach the view through
            // ActiveFightsManagerCHANGED and ClanIdChanged.
            process.IsUnderAttack = _activeFightsManager.BaseUnderAttack;
            process.IsInClan = _playerInfo.HasClan;

            CheckProcessHelp(process);
            _progressPanelView.AddProcess(process);

            CheckBuildingSelection();

            // Relinked after every add so the stored link points at whatever is now the panel's
            // first action button.
            _uiLinkStorageManager.Link(UILinkKey.ProgressPanelView_FirstProcessActionButton, _progressPanelView.FirstProcessActionButton);
        }

        /// <summary>
        /// If a building is selected when a process arrives, the panel collapses. The toggle state
        /// is saved even when nothing is selected.
        /// </summary>
        private void CheckBuildingSelection()
        {
            if (_locationSelectManager != null)
            {
                var building = _locationSelectManager.Target;

                _previousToggleCondition = _progressPanelView.ToggleCondition;
                if (building)
                {
                    _progressPanelView.HideAndSetSmallView();
                }

                // Removing before adding keeps each handler registered once, even if
                // LocationModelLoading already subscribed it. Removing a handler that is not
                // attached does nothing.
                _locationSelectManager.SELECT -= LocationSelectManagerSelect;
                _locationSelectManager.UNSELECT -= LocationSelectManagerUnselect;
                _locationSelectManager.SELECT += LocationSelectManagerSelect;
                _locationSelectManager.UNSELECT += LocationSelectManagerUnselect;
            }
        }

        /// <summary>
        /// Unit creation is requested as a Card object and every other type as a Building. The
        /// returned flag feeds ProcessView.AbleToClanHelp, which hides the clan-help option once
        /// help is requested.
        /// </summary>
        private void CheckProcessHelp(Process process)
        {
            GameObjectType gotype = GameObjectType.Building;
            if (process.ProcessType == ProcessType.UnitCreation)
            {
                gotype = GameObjectType.Card;
            }
            process.IsHelpRequested = _clanHelpManager.RequestHelp(process.ObjectID, gotype, GameActionType.ChangeLevel);
        }

        private void ClanIdChanged(int id)
        {
            // A clan id above 0 is treated as membership.
            _progressPanelView.ClanStatusChanged(id > 0);
        }

        private void ActiveFightsManagerCHANGED()
        {
            _progressPanelView.BaseUnderAttackStatusChanged(_activeFightsManager.BaseUnderAttack);
        }

        private void ClanHelpManagerHelp(ClanHelpRequestSummary data)
        {
            // Only help entries for the current user that carry an action are passed on to the
            // view.
            if (data != null && data.userId == _playerInfo.UserId)
            {
                if (data.action != null)
                {
                    _progressPanelView.ClanHelpManagerHelp(data.action);
                }
            }
        }

        private void LocationModelLoading(Locations.Location location)
        {
            // Locations other than the user's are ignored. A previously bound location is unloaded
            // first, so handlers never pile up across reloads.
            if (_locationModel.User != null && _locationModel.User == location)
            {
                if (_location != null)
                {
                    LocationUnload(_location);
                }
                _location = location;
                _location.Unload += LocationUnload;
                _locationSelectManager = _location.Get<Locations.Managers.LocationSelectManager>();
                _locationSelectManager.SELECT += LocationSelectManagerSelect;
                _locationSelectManager.UNSELECT += LocationSelectManagerUnselect;
            }
        }

        /// <summary>
        /// The argument is ignored: it always unbinds the stored _location. The select manager
        /// reference itself is kept after its handlers are removed.
        /// </summary>
        private void LocationUnload(Locations.Location location)
        {
            if (_location != null)
            {
                _location.Unload -= LocationUnload;
                _location = null;
            }

            if (_locationSelectManager != null)
            {
                _locationSelectManager.SELECT -= LocationSelectManagerSelect;
                _locationSelectManager.UNSELECT -= LocationSelectManagerUnselect;
            }
        }

        private void LocationSelectManagerSelect(Locations.LocationBuilding target, Locations.LocationBuilding[] collection, Locations.Location location)
        {
            if (_progressPanelView)
            {
                // The toggle state is saved before collapsing so LocationSelectManagerUnselect can
                // restore it.
                _previousToggleCondition = _progressPanelView.ToggleCondition;
                _protectValue = true;
                _progressPanelView.HideAndSetSmallView();
                _protectValue = false;
            }
        }

        private void LocationSelectManagerUnselect(Locations.LocationBuilding target, Locations.LocationBuilding[] collection, Locations.Location location)
        {
            if (_progressPanelView && !_protectValue)
            {
                // The saved toggle state is restored only if the panel is currently toggled off.
                // The view is widened either way.
                if (!_progressPanelView.ToggleCondition)
                {
                    _progressPanelView.ToggleCondition = _previousToggleCondition;
                }
                _progressPanelView.WideView = true;
            }
        }
    }
}
