/*
 * Shows a row of buttons centred under the selected building, choosing them from mappings keyed by
 * building id and filtered by game state. Map registers each button mediator with the mediator
 * context, backed by a GuiMenuPrefabProvider, and records a dependency. Selecting a building calls
 * Show, which collects the matching dependencies. If any prefab is still loading, Show waits for
 * the providers' COMPLETE events before AnimateShow lays the buttons out. Hide runs on unselect,
 * on a state change, on a drag start and when a window opens. Each timer tick re-centres the shown
 * buttons. SelectLocation rebinds the manager to the select, drag, upgrade and build managers of
 * each new location.
 */
using System.Collections.Generic;
using Locations;
using Locations.Logics;
using Locations.Managers;
using MVC;
using MVC.Initializations;
using MVC.Unity;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.GuiMenu {
    public class GuiMenuMediatorManager : IInitialize {
   
        [Injection.Inject]
        private IStateDispatcher _stateDispatcher;
        [Injection.Inject]
        private IPrefabManager _prefabManager;
        [Injection.Inject]
        private IUILayers _layers;
        [Injection.Inject]
        private MVC.Mediator.IMediatorContext _context;
        [Injection.Inject]
        private LocationModel _locationModel;
        [Injection.Inject]
        private IWindowsManager _windowManager;
        [Injection.Inject]
        private global::Managers.ITimer _timer;

        /// <summary>
        /// Holds one list per building id. Each entry pairs a mediator type and prefab path with
        /// the set of states in which it may appear.
        /// </summary>
        private readonly Dictionary<int /*buildingId*/, List<GuiMenuDependency>> _dependencies = new Dictionary<int, List<GuiMenuDependency>>();
        /// <summary>
        /// Holds the dependencies that passed the building and state filter on the last Show.
        /// AnimateShow later lays out only these.
        /// </summary>
        private List<GuiMenuDependency> _availableButtons = new List<GuiMenuDependency>();

        private LocationBuilding _target;
        private LocationBuilding[] _targetCollection;
        private LocationSelectManager _locationSelectManager;
        private LocationDragManager _dragManager;
        private LocationUpgradeLogic _upgradeLogic;
        private LocationBuildManager _locationBuildManager;

        private bool _isShow;
        private bool _waitForShow;

        /// <summary>
        /// Holds the dependencies whose prefab had not finished loading when Show ran. AnimateShow
        /// is deferred until this list is empty.
        /// </summary>
        private readonly List<GuiMenuDependency> _waitingList = new List<GuiMenuDependency>();
        /// <summary>
        /// Holds the dependencies whose mediator reported IsAvailable during the last AnimateShow.
        /// AnimateHide hides exactly these.
        /// </summary>
        private readonly List<GuiMenuDependency> _currentList = new List<GuiMenuDependency>();
        private readonly List<GuiMenuMediatorBase> _showedButtons = new List<GuiMenuMediatorBase>();
        /// <summary>
        /// PaddingH is the horizontal gap between buttons. PaddingV is the final anchored y of
        /// every button. delay is the stagger between buttons' show animations, so the third button
        /// starts 0.12 s after the first.
        /// </summary>
        private static readonly float PaddingH = 11f;
        private static readonly float PaddingV = 272f;
        private static readonly float delay = 0.06f;

        protected override void Initialize() {
            _locationModel.SelectLocation += SelectLocation;
            _windowManager.OPEN += OpenWindowHandler;
            _windowManager.HIDE += HideWindowManager;
            _stateDispatcher.CHANGE += StateDispatcherOnChange;
        }

        public override void Dispose() { }

        /// <summary>
        /// Привязывает кнопку <param name="prefabPath"/> к медиатору <typeparam name="TMediator"/> и
        /// помещает логику (присутствие кнопки при выборе конкретного строения) в зависимости от <param name="buildingId"/>.
        /// </summary>
        public void Map<TMediator, TTarget>(string prefabPath, int buildingId, params State[] states)
            where TMediator : class, IGuiMenuMediator<TTarget>
            where TTarget : MonoBehaviour {
            // Each call creates a new provider and maps the mediator as a singleton targeting it.
            // CompleteLoadPrefab is subscribed so a finished load can release a pending Show.
            GuiMenuPrefabProvider<TTarget> provider = new GuiMenuPrefabProvider<TTarget>(prefabPath);
            provider.COMPLETE += CompleteLoadPrefab;
            _context.Map<TMediator>().AsSingleton().Target<TTarget>(provider);

            GuiMenuDependency dependency = new GuiMenuDependency {
                States = new HashSet<State>(states),
                BuildingId = buildingId,
                Mediator = typeof(TMediator),
                PrefabPath = prefabPath
            };

            AddDependencies(dependency);
        }

        /// <summary>
        /// Показушка гуимеину
        /// </summary>
        public void Show() {

            // The waiting list is reset before any early return, so a stale entry from an earlier
            // Show cannot trigger AnimateShow.
            _waitingList.Clear();

            // A building the build manager still holds gets no menu.
            if (_locationBuildManager.Contains(_target)) {
                return;
            }

            // Both null (an empty stored list) and an empty list mean there is nothing to show;
            // _isShow stays false in both cases.
            _availableButtons = AvailabeButtons(_target);
            if (_availableButtons == null || _availableButtons.Count == 0) {
                return;
            }

            _isShow = true;


            //Проверяем заранее готовность префаба.
            //Если хоть один не готов, то ждем пока загрузится и покажем гуимеинюстовый список кнопок
            foreach (var item in _availableButtons) {
                if (!_prefabManager.Get(item.PrefabPath).IsCompleted) {
                    _waitForShow = true;
                    _waitingList.Add(item);
                }
            }

            //Созадим гуимеинюстовые кнопки. После выборки выведем их на экран
            foreach (var item in _waitingList) {
                _context.Get(item.Mediator);
            }

            if (_waitingList.Count == 0) {
                AnimateShow();
            }

            // The tick keeps the row centred while shown. Hide removes the subscription.
            _timer.TICK += TickHandler;
        }

        /// <summary>
        /// Спрячемота кнопки
        /// </summary>
        public void Hide() {
            _isShow = false;
            AnimateHide();

            _timer.TICK -= TickHandler;
        }

        public void Reload() {
            Hide();
            Show();
        }

        public bool IsShow {
            get { return _isShow; }
        }


        private void StateDispatcherOnChange(State previous, State current) {
            Hide();
        }

        /// <summary>
        /// Two passes. The first gives each mediator the current building and collection before
        /// asking IsAvailable, and sums the widths of the available ones. The second places them
        /// left to right, centred on zero. Example: widths 100 and 60 give 111 + 71 − 11 = 171. The
        /// row starts at −85.5, and the second button sits at 25.5. Each button slides up from
        /// PaddingV − height − 5 to PaddingV.
        /// </summary>
        private void AnimateShow() {
            _waitForShow = false;
            _showedButtons.Clear();

            float fullWidth = 0;
            _currentList.Clear();
            foreach (var item in _availableButtons) {
                GuiMenuMediatorBase mediatorBase = _context.Get(item.Mediator) as GuiMenuMediatorBase;

                if (mediatorBase == null) {
                    continue;
                }

                mediatorBase.Building = _target;
                mediatorBase.BuildingCollection = _targetCollection;

                if (!mediatorBase.IsAvailable()) {
                    continue;
                }

                _currentList.Add(item);
                fullWidth += mediatorBase.Size.width + PaddingH;
            }
            // The last button has no gap after it, so one PaddingH is removed from the total.
            fullWidth -= PaddingH;

            float startX = -fullWidth / 2f;
            float posX = startX;
            for (int i = 0; i < _currentList.Count; i++) {
                GuiMenuMediatorBase mediatorBase = _context.Get(_currentList[i].Mediator) as GuiMenuMediatorBase;

                if (mediatorBase == null) {
                    continue;
                }

                mediatorBase.Show();
                mediatorBase.AnimationShow(i * delay, new Vector2(posX, PaddingV - mediatorBase.Size.height - 5), new Vector2(posX, PaddingV));
                posX += mediatorBase.Size.width + PaddingH;
                _showedButtons.Add(mediatorBase);
            }
        }

        /// <summary>
        /// Repeats the centring pass of AnimateShow over the shown buttons, using their current
        /// sizes. It moves only x, so a button whose width changed after showing is re-centred
        /// without restarting its animation.
        /// </summary>
        private void UpdatePositionX() {

            // After Hide clears _currentList, the tick leaves the hidden buttons' positions alone.
            if (_currentList.Count == 0) {
                return;
            }

            float fullWidth = 0;
            for (int i = 0; i < _showedButtons.Count; i++) {
                GuiMenuMediatorBase mediatorBase = _showedButtons[i];
                fullWidth += mediatorBase.Size.width + PaddingH;
            }
            fullWidth -= PaddingH;

            float startX = -fullWidth / 2f;
            float posX = startX;
            for (int i = 0; i < _showedButtons.Count; i++) {
                GuiMenuMediatorBase mediatorBase = _showedButtons[i];
                mediatorBase.UpdatePositionX(posX);
                posX += mediatorBase.Size.width + PaddingH;
            }

        }

        private void AnimateHide() {

            foreach (var item in _currentList) {
                GuiMenuMediatorBase mediatorBase = _context.Get(item.Mediator) as GuiMenuMediatorBase;
                mediatorBase.Hide();
                mediatorBase.AnimationHide();
            }

            _currentList.Clear();
        }

        /// <summary>
        /// A dependency matching an existing one on building id, mediator and prefab path only
        /// widens that entry's states. Mapping (path, 5, A) and then (path, 5, B) leaves one entry
        /// with {A, B}.
        /// </summary>
        private void AddDependencies(GuiMenuDependency dependency) {
            List<GuiMenuDependency> dependencyCollection;

            if(_dependencies.TryGetValue(dependency.BuildingId, out dependencyCollection)) {

                foreach(GuiMenuDependency item in dependencyCollection) {
                    if(item.BuildingId == dependency.BuildingId && item.Mediator == dependency.Mediator && item.PrefabPath == dependency.PrefabPath) {
                        item.States.UnionWith(dependency.States);
                        return;
                    }
                }

            }else {
                dependencyCollection = new List<GuiMenuDependency>();
                _dependencies.Add(dependency.BuildingId, dependencyCollection);
            }
            dependencyCollection.Add(dependency);
        }

        /// <summary>
        /// An unknown building id returns an empty list. An id with an empty stored list returns
        /// null. Otherwise the result holds entries whose states contain GameState.ALL or the
        /// dispatcher's current state.
        /// </summary>
        public List<GuiMenuDependency> AvailabeButtons(LocationBuilding target) {

            if(_dependencies.ContainsKey(target.BuildingId)) {

                List<GuiMenuDependency> dependencyCollection = _dependencies[target.BuildingId];
                if(dependencyCollection == null || dependencyCollection.Count == 0) {
                    return null;
                }

                List<GuiMenuDependency> validateDependencyCollection = new List<GuiMenuDependency>(dependencyCollection.Count);
                foreach(var dependency in dependencyCollection) {
                    if(!dependency.States.Contains(GameState.ALL) && !dependency.States.Contains(_stateDispatcher.Current)) {
                        continue;
                    }
                    validateDependencyCollection.Add(dependency);
                }
                return validateDependencyCollection;
            }
            return new List<GuiMenuDependency>();
        }

        public void ClearDependencies() {
            _dependencies.Clear();
        }

        /// <summary>
        /// Opening any window hides the menu while a building is selected. HideWindowManager shows
        /// it again once no window is open.
        /// </summary>
        private void OpenWindowHandler(WindowId id) {
            if (_locationSelectManager != null && _locationSelectManager.Target) {
                Hide();
            }
        }

        private void HideWindowManager(WindowId id) {
            if (_windowManager.TotalOpened == 0 && _locationSelectManager != null && _locationSelectManager.Target) {
                Show();
            }
        }

        /// <summary>
        /// The handlers are unsubscribed from the previous location's managers first, so events
        /// from a location that is no longer current do not reach this menu.
        /// </summary>
        private void SelectLocation(Location location) {
            if (_locationSelectManager != null) {
                _locationSelectManager.SELECT -= SelectBuildingHandler;
                _locationSelectManager.UNSELECT -= UnselectBuildingHandler;
            }

            _locationSelectManager = location.Get<LocationSelectManager>();
            _locationSelectManager.SELECT += SelectBuildingHandler;
            _locationSelectManager.UNSELECT += UnselectBuildingHandler;

            if (_dragManager != null) {
                _dragManager.START_DRAG -= StartDragHandler;
                _dragManager.STOP_DRAG -= StopDragManager;
            }

            _dragManager = location.Get<LocationDragManager>();
            _dragManager.START_DRAG += StartDragHandler;
            _dragManager.STOP_DRAG += StopDragManager;


            if (_upgradeLogic != null) {
                _upgradeLogic.CHANGE -= UpgradeBuildingHandler;
            }

            _upgradeLogic = location.Get<LocationUpgradeLogic>();
            _upgradeLogic.CHANGE += UpgradeBuildingHandler;

            _locationBuildManager = location.Get<LocationBuildManager>();

        }

        /// <summary>
        /// Reloading rebuilds the button set when the selected building itself changes, since its
        /// availability may differ after an upgrade.
        /// </summary>
        private void UpgradeBuildingHandler(int objectId) {
            if (!IsShow) {
                return;
            }
            if (objectId == _target.Id) {
                Reload();
            }
        }

        private void StartDragHandler(DragBuilding[] buildings) {
            // A drag of several buildings whose first one is a wall keeps the menu visible. Any
            // other drag hides it.
            if (buildings != null && buildings.Length > 1 && buildings[0].building.BuildingId == global::Types.BuildingId.Wall) {
                return;
            }
            Hide();
        }

        private void StopDragManager(DragBuilding[] buildings) {
            if (_target != null) {
                Show();
            }
        }

        private void UnselectBuildingHandler(LocationBuilding target, LocationBuilding[] collection, Location location) {
            _target = null;
            _targetCollection = null;
            Hide();
        }

        /// <summary>
        /// Hide runs before _target changes, so the previous building's buttons are hidden against
        /// the old selection, and Show then builds the new one.
        /// </summary>
        private void SelectBuildingHandler(LocationBuilding target, LocationBuilding[] collection, Location location) {
            Hide();
            _target = target;
            _targetCollection = collection;
            Show();
        }

        /// <summary>
        /// Only the first waiting entry with this path is removed per event. The row appears once
        /// the last pending prefab reports, if Show is still active and waiting.
        /// </summary>
        private void CompleteLoadPrefab(string prefabPath) {
            for (int i = 0; i < _waitingList.Count; i++) {
                if (_waitingList[i].PrefabPath == prefabPath) {
                    _waitingList.RemoveAt(i);
                    break;
                }
            }

            if (IsShow && _waitForShow && _waitingList.Count == 0) {
                AnimateShow();
            }
        }

        private void TickHandler() {
            UpdatePositionX();
        }
    }
}
