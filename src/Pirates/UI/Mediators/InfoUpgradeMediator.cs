/*
 * Drives the building info and upgrade window through four child container mediators: top,
 * conditional, parameters and change-type. Mediate binds the window view and subscribes to the
 * conditional container's events. ShowStart loads the level prefab, pushes the building to every
 * container and, for an IsSelf location, subscribes to the upgrade and change-type logics.
 * HideStart undoes this and UnMediate tears the children down. Logic events lead to UpdateData,
 * and clicks on unmet conditions open the shop, another building's window or a landscape-removal
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.WindowsData;
using Records.Initialization;
using Tasks;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class InfoUpgradeMediator
    {
        /// <summary>
        /// Building id for the town hall. It routes to the personal account window, and it is the
        /// only building that can show the newbie moving hint.
        /// </summary>
        private const int TownhallBuildingId = 1;

        [Inject]
        private IInject _inject;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private global::Managers.ActionManager _actionManager;
        [Inject]
        protected IWindowsManager _windowsManager;
        [Inject]
        private ITaskScheduler _taskScheduler;
        [Inject]
        private IUIInfoManager _uiInfoManager;
        [Inject]
        private DesignationsRecordMap _designationsRecordMap;

        private LocationUpgradeLogic _upgradeLogic;
        private LocationBuildingManager _buildingManager;
        private LocationChangeBuildingTypeLogic _changeTypeLogic;

        private InfoUpgradeTopContainerMediator _topContainerMediator;
        private InfoUpgradeConditionalContainerMediator _conditionalContainerMediator;
        private InfoUpgradeParametersContainerMediator _parametersContainerMediator;
        private InfoUpgradeChangeTypeContainerMediator _changeTypeContainerMediator;

        private readonly OneListener _onNeedCloseWindow = new OneListener();
        private readonly OneListener<LocationBuilding> _updateDataEventListener = new OneListener<LocationBuilding>();
        private readonly OneListener _onNeedBack = new OneListener();

        private InfoUpgradeWindowData _windowData;
        private LocationBuilding _currnetBuilding;
        private LocationBuilding[] _currnetBuildings;
        /// <summary>
        /// Building id and level whose prefab was last loaded. UpdateData compares against these
        /// and reloads only when either one changes.
        /// </summary>
        private int _savedBuildingId;
        private int _savedBuildingLevel;
        private string _currentLanguage;

        /// <summary>
        /// Read once in Mediate from the "moving_newbie_max_value" designation. The hint shows
        /// while the town hall's level is below this value.
        /// </summary>
        private int _movingNewUserMaxLevel;

        private string _prefabName;
        /// <summary>
        /// Building id kept between opening the removal popup and its confirmation callback.
        /// </summary>
        private int _needRemoveLandscapeId;

        /// <summary>
        /// True while a refresh is scheduled but has not yet run, so a burst of upgrade changes
        /// queues only one OnValidate.
        /// </summary>
        private bool _updateInvalid;

        public event Action NEED_CLOSE_WINDOW
        {
            add { _onNeedCloseWindow.Add(value); }
            remove { _onNeedCloseWindow.Remove(value); }
        }

        public event Action<LocationBuilding> UpdateDataEvent
        {
            add { _updateDataEventListener.Add(value); }
            remove { _updateDataEventListener.Remove(value); }
        }

        public event Action NEED_BACK
        {
            add { _onNeedBack.Add(value); }
            remove { _onNeedBack.Remove(value); }
        }

        private IInfoUpgradeView Target { get; set; }

        private WindowId Id { get; set; }

        /// <summary>
        /// value must implement IInfoUpgradeView; otherwise Target is null and MediateViews fails
        /// when it dereferences it. The designation value must parse as an int, or int.Parse
        /// throws.
        /// </summary>
        public void Mediate(object value, WindowId id)
        {
            Target = value as IInfoUpgradeView;
            Id = id;

            _topContainerMediator = new InfoUpgradeTopContainerMediator();
            _conditionalContainerMediator = new InfoUpgradeConditionalContainerMediator();
            _parametersContainerMediator = new InfoUpgradeParametersContainerMediator();
            _changeTypeContainerMediator = new InfoUpgradeChangeTypeContainerMediator();

            var record = _designationsRecordMap.GetDesignationById( "moving_newbie_max_value" );
            _movingNewUserMaxLevel = int.Parse(record.value);

            MediateViews();
        }

        /// <summary>
        /// Must follow Mediate, because the four children are dereferenced without null checks.
        /// </summary>
        public void UnMediate()
        {
            if (_conditionalContainerMediator != null)
            {
                _conditionalContainerMediator.ACCELERATE_BUILDING_UPGRADE -= AccelerateBuildingUpgrade;
                _conditionalContainerMediator.CAUSE_CLICK -= OnCauseUpgradeClick;
                _conditionalContainerMediator.NEED_CLOSE_WINDOW -= OnNeedCloseWindow;
            }

            _topContainerMediator.Unmediate();
            _conditionalContainerMediator.Unmediate();
            _parametersContainerMediator.Unmediate();
            _changeTypeContainerMediator.Unmediate();
        }

        /// <summary>
        /// Every child is injected before any of them is bound, so injected fields are already set
        /// when each child's Mediate runs.
        /// </summary>
        private void MediateViews()
        {
            _inject.Inject(_topContainerMediator);
            _inject.Inject(_conditionalContainerMediator);
            _inject.Inject(_parametersContainerMediator);
            _inject.Inject(_changeTypeContainerMediator);

            _topContainerMediator.Mediate(Target.TopContainerView);
            _conditionalContainerMediator.Mediate(Target.ConditionalContainerView);
            _parametersContainerMediator.Mediate(Target.ParametersContainerView);
            _changeTypeContainerMediator.Mediate(Target.ChangeTypeContainerView);

            if (_conditionalContainerMediator != null)
            {
                _conditionalContainerMediator.ACCELERATE_BUILDING_UPGRADE += AccelerateBuildingUpgrade;
                _conditionalContainerMediator.CAUSE_CLICK += OnCauseUpgradeClick;
                _conditionalContainerMediator.NEED_CLOSE_WINDOW += OnNeedCloseWindow;
            }
        }

        /// <summary>
        /// Must be called after Mediate, with a non-null CurrentBuilding in the window data.
        /// </summary>
        public void ShowStart(InfoUpgradeWindowData data)
        {
            _windowData = data;
            _currnetBuilding = _windowData.CurrentBuilding;
            _currnetBuildings = _windowData.CurrentBuildings;

            // Recorded so that UpdateData can detect a later change of id or level and load the
            // matching prefab.
            _savedBuildingId = _currnetBuilding.BuildingId;
            _savedBuildingLevel = _currnetBuilding.Level;
            // _prefabName is kept so that HideStart can unload the same prefab.
            _prefabName = _currnetBuilding.BuildingInfo.GetLevel(_currnetBuilding.Level).prefab;
            _uiInfoManager.Load( _prefabName );

            _topContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
            _conditionalContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
            _parametersContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
            _changeTypeContainerMediator.SetData(_currnetBuilding);

            // The logics and the building manager are fetched only when the location is IsSelf.
            // The acceleration and condition-click handlers use them.
            if (_windowData.CurrentBuilding.Location.IsSelf)
            {
                _changeTypeLogic = _windowData.CurrentBuilding.Location.Get<LocationChangeBuildingTypeLogic>();
                _changeTypeLogic.CHANGE += OnChangeTypeLogic;

                _upgradeLogic = _windowData.CurrentBuilding.Location.Get<LocationUpgradeLogic>();
                _upgradeLogic.CHANGE += OnUpgradeLogicChange;

                _buildingManager = _windowData.CurrentBuilding.Location.Get<LocationBuildingManager>();
            }

            // _currentLanguage starts null, so the first show localizes. Later shows localize only
            // after the language has changed.
            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }

            // Both hint objects are optional on the view. The hint shows for the town hall below
            // the designation level; for example, with a limit of 5 it shows at levels 1 to 4.
            if (Target.MovinNewUserContainer != null
                && Target.MovinNewUserText != null)
            {
                Target.MovinNewUserContainer.SetActive(_windowData.CurrentBuilding.Level < _movingNewUserMaxLevel
                                                       && _windowData.CurrentBuilding.BuildingId == TownhallBuildingId);
                Target.MovinNewUserText.text = _localizationManager.Get("moving_newbie_hint");
            }
        }

        /// <summary>
        /// Reverses ShowStart: it releases the parameter rows, drops the logic subscriptions,
        /// disposes the conditional container and unloads the prefab named in ShowStart.
        /// </summary>
        public void HideStart()
        {
            _parametersContainerMediator.UnmediateProgressBars();
            _parametersContainerMediator.UnmediateText();

            if (_changeTypeLogic)
            {
                _changeTypeLogic.ADD -= OnChangeTypeLogic;
                _changeTypeLogic.FINISH -= OnChangeTypeLogic;
                _changeTypeLogic.CANCEL -= OnChangeTypeLogic;
                _changeTypeLogic.CHANGE -= OnChangeTypeLogic;
            }

            if (_upgradeLogic)
            {
                _upgradeLogic.CHANGE -= OnUpgradeLogicChange;
            }

            _savedBuildingId = 0;

            _conditionalContainerMediator.Dispose();
            _uiInfoManager.Unload( _prefabName );
        }

        /// <summary>
        /// An in-progress level upgrade takes precedence over a type change on the same object. If
        /// neither is running, no action is queued.
        /// </summary>
        private void AccelerateBuildingUpgrade(int id)
        {
            IRemainingTime remainingTime;
            GameActionType gameActionType;

            if (_upgradeLogic.Contains(_currnetBuilding.ObjectId))
            {
                remainingTime = _upgradeLogic.GetById(_currnetBuilding.ObjectId);
                gameActionType = GameActionType.ChangeLevel;
            }
            else if (_changeTypeLogic.Contains(_currnetBuilding.ObjectId))
            {
                remainingTime = _changeTypeLogic.GetChangeTypeComponent(_currnetBuilding.ObjectId);
                gameActionType = GameActionType.ChangeType;
            }
            else
            {
                return;
            }

            _actionManager.AddAction(new AccelerationAction(_currnetBuilding.ObjectId, GameObjectType.Building, gameActionType, remainingTime, _windowData, (int)Id));
        }

        /// <summary>
        /// Branches on the current value versus the required value. A current value of 0 with no
        /// upgrade running for that building id opens the shop. A current value of 1 with 3
        /// required opens that building's info window at target level 3. A current value above the
        /// required one opens the removal popup. Equal nonzero values do nothing.
        /// </summary>
        private void OnCauseUpgradeClick(ValidationResult cause)
        {
            if (cause.CurrentItemRecord.value == 0 &&
                !_upgradeLogic.ContainsBuildingId(cause.CurrentItemRecord.id))
            {
                OpenShopOnItem(cause.CurrentItemRecord.id);
            }
            else if (cause.CurrentItemRecord.value >= 0 &&
                    cause.RequirementItemRecord.value > cause.CurrentItemRecord.value)
            {
                // A current value of 0 with an upgrade already running for that id falls through
                // to here. For example, 0 current and 1 required then opens the info window
                // instead of the shop.
                OpenInfoUpgardeOnBuilding(cause.CurrentItemRecord.id, cause.RequirementItemRecord.value);
            }
            else if (cause.CurrentItemRecord.value > cause.RequirementItemRecord.value)
            {
                OpenRemoveLandscape(cause.CurrentItemRecord.id);
            }
        }

        private void OpenShopOnItem(int buildingId)
        {
            _windowsManager.Open(
                true,
                WindowId.BUILDING_SHOP,
                new BuildingsShopWindowData(buildingId));
        }

        /// <summary>
        /// Picks the highest-level building with the given id, preferring one that is upgrading.
        /// For example, levels 2, 4 and 4, with the second level-4 building upgrading, choose that
        /// one. The chosen building and target level go to the personal account window for the town
        /// hall, and to the info/upgrade window otherwise.
        /// </summary>
        private void OpenInfoUpgardeOnBuilding(int buildingId, int level)
        {
            int maxLevelInList = -1;

            List<LocationBuilding> list = _buildingManager.GetByBuildingId(buildingId, ListPool<LocationBuilding>.Pop());
            foreach (var building in list)
            {
                // -1 means no level has been seen yet, so the first building sets the maximum.
                // With an empty list it stays -1 and no window opens.
                if (maxLevelInList == -1)
                    maxLevelInList = building.Level;

                if (building.Level > maxLevelInList)
                    maxLevelInList = building.Level;
            }

            // Where is lazy, and both FirstOrDefault calls enumerate the pooled list. The list
            // must therefore be pushed back to the pool only after those calls.
            var buildingsMax = list.Where(x => x.Level == maxLevelInList);

            var curBuilding = buildingsMax.FirstOrDefault(x => x.IsUpgrading);
            var buildingToPass = curBuilding != null ? curBuilding : buildingsMax.FirstOrDefault();

            ListPool.Push(list);

            if (buildingToPass != null)
            {
                var wId = buildingToPass.BuildingId == TownhallBuildingId ? WindowId.PERSONAL_ACCOUNT : WindowId.INFO_UPGRADE;
                _windowsManager.Open(
                    true,
                    wId,
                    new PersonalAccountWindowData(buildingToPass, PersonalAccountWindowTab.Info, level));
            }
        }

        private void OpenRemoveLandscape(int buildingId)
        {
            _needRemoveLandscapeId = buildingId;

            // The popup receives OnRemoveLandscapeConfirm as its callback, and nothing is removed
            // until that callback fires.
            _windowsManager.Open(
                WindowId.REMOVE_ISLAND_POPUP,
                new RemoveIslandWindowData(OnRemoveLandscapeConfirm));
        }

        /// <summary>
        /// Removes only the first building with the stored id, then refreshes. With no match
        /// nothing happens, and the pooled list is returned in both cases.
        /// </summary>
        private void OnRemoveLandscapeConfirm()
        {
            List<LocationBuilding> tmpList = ListPool<LocationBuilding>.Pop();
            _buildingManager.GetByBuildingId(_needRemoveLandscapeId, tmpList);

            if (tmpList.Count != 0)
            {
                var building = tmpList[0];

                _actionManager.AddAction(new ActionRemoveLandscape(building.ObjectId));

                UpdateData();
            }

            ListPool.Push(tmpList);
        }

        /// <summary>
        /// Events for other objects are ignored. A matching event refreshes at once rather than
        /// going through the scheduler.
        /// </summary>
        private void OnChangeTypeLogic(int objectId)
        {
            if (_currnetBuilding.ObjectId == objectId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Matches either the current building or any building in CurrentBuildings, since
        /// &amp;&amp; binds before ||. The refresh is deferred to the main thread and coalesced by
        /// _updateInvalid. The newbie hint is re-evaluated on every change, whether or not it
        /// matches.
        /// </summary>
        private void OnUpgradeLogicChange(int objectId)
        {
            if (_currnetBuilding && _currnetBuilding.ObjectId == objectId ||
                _currnetBuildings != null && _currnetBuildings.Any(x => x.ObjectId == objectId))
            {
                if (!_updateInvalid)
                {
                    _updateInvalid = true;
                    _taskScheduler.Execute(OnValidate, TaskThreadExecute.Main);
                }
            }

            if (Target.MovinNewUserContainer != null &&
                Target.MovinNewUserText != null)
            {
                Target.MovinNewUserContainer.SetActive(_windowData.CurrentBuilding.Level < _movingNewUserMaxLevel
                                                       && _windowData.CurrentBuilding.BuildingId == TownhallBuildingId);
                Target.MovinNewUserText.text = _localizationManager.Get("moving_newbie_hint");
            }
        }

        /// <summary>
        /// Clears the pending flag before refreshing, so later changes can schedule another pass.
        /// In an upgrade chain, a refresh that finds the building at NeedLevelToBack raises
        /// NEED_BACK; for example, a target of 5 fires once the building reaches level 5.
        /// </summary>
        private void OnValidate()
        {
            if (_updateInvalid)
            {
                _updateInvalid = false;
                UpdateData();

                if (_windowData != null && _windowData.UpgradeChain)
                {
                    if (_currnetBuilding.Level == _windowData.NeedLevelToBack)
                    {
                        _onNeedBack.Invoke();
                    }
                }
            }
        }

        private void OnNeedCloseWindow()
        {
            _onNeedCloseWindow.Invoke();
        }

        /// <summary>
        /// UpdateDataEvent is raised before the prefab check and the container refresh, so
        /// listeners see the building before the containers are fed again.
        /// </summary>
        private void UpdateData()
        {
            if (_currnetBuilding != null)
            {
                _updateDataEventListener.Invoke(_currnetBuilding);

                if (_savedBuildingId != _currnetBuilding.BuildingId ||
                    _savedBuildingLevel != _currnetBuilding.Level)
                {
                    _savedBuildingId = _currnetBuilding.BuildingId;
                    _savedBuildingLevel = _currnetBuilding.Level;
                    _uiInfoManager.Load(_currnetBuilding.BuildingInfo.GetLevel(_currnetBuilding.Level).prefab);
                }

                _topContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
                _conditionalContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
                _parametersContainerMediator.SetData(_currnetBuilding, _currnetBuildings);
                _changeTypeContainerMediator.SetData(_currnetBuilding);
            }
        }

        /// <summary>
        /// Only the conditional and parameters containers are relocalized here.
        /// </summary>
        private void Localize()
        {
            _conditionalContainerMediator.Localize();
            _parametersContainerMediator.Localize();
        }
    }
}
