/*
 * Controls the unit info window by composing four sub-mediators: header, type, characteristics and
 * dissolve panel. They are created and injected in Mediate and released in UnMediate. On each
 * show, ShowEnd reads InfoUnitWindowData, loads the unit and level records and fills the panels.
 * For the player's own location it also wires the dissolve panel to either the location's unit
 * pool or a garrison slot. Dissolving goes through a confirmation window; on confirm an action is
 * queued and the count is re-read, and the window closes when no units remain. Subscriptions made
 * in ShowEnd are dropped in HideEnd.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoUnitWindowMediator : BaseWindowMediator<InfoUnitWindowView>
    {
        [Inject]
        private Injector _injector;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private global::Managers.ActiveFightsManager _activeFightsManager;

        [Inject]
        private INotificationManager _notificationManager;

        private InfoUnitTopContainerMediator _topContainer;
        private InfoUnitTypeContainerMediator _unitTypeContainer;
        private InfoUnitCharacteristicsContainerMediator _unitCharacteristicsContainer;
        private InfoUnitRemoveTroopsContainerMediator _removeTroopsContainer;

        private InfoUnitWindowData _data;

        private LocationUnitPool _locationUnitPoolLogic;

        private LocationGarrisonLogic _locationGarrisonLogic;
        private GarrisonComponent _currentGarrisonComponent;

        /// <summary>
        /// The language the panels were last localized for. It starts null, so the first ShowEnd
        /// localizes for any non-null language; later shows skip Localize unless the language has
        /// changed.
        /// </summary>
        private string _currentLanguage;
        private UnitRecord _unitRecord;
        private UnitLevelRecord _unitLevelRecord;
        /// <summary>
        /// Number of units chosen on the slider. ShowEnd resets it to 1, matching the slider reset
        /// in SetUnitCount.
        /// </summary>
        private int _removeUnitCount;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            _topContainer = new InfoUnitTopContainerMediator();
            _unitTypeContainer = new InfoUnitTypeContainerMediator();
            _unitCharacteristicsContainer = new InfoUnitCharacteristicsContainerMediator();
            _removeTroopsContainer = new InfoUnitRemoveTroopsContainerMediator();
            _injector.Inject(_topContainer);
            _injector.Inject(_unitTypeContainer);
            _injector.Inject(_unitCharacteristicsContainer);
            _injector.Inject(_removeTroopsContainer);
            // Each sub-mediator is injected before its Mediate runs, because Mediate uses injected
            // fields (for example the characteristics container's _inject).
            _topContainer.Mediate(Target.TopContainerView);
            _unitTypeContainer.Mediate(Target.TypeUnitsContainerView);
            _unitCharacteristicsContainer.Mediate(Target.ParametersContainerView);
            _removeTroopsContainer.Mediate(Target.RemovetroopsContainerView);
            _removeTroopsContainer.REMOVE_COUNT_CHANGE += OnRemoveUnitCountChange;
            _removeTroopsContainer.REMOVE_CLICK += OnRemoveClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            // Handlers are detached before the sub-mediators release their views.
            _removeTroopsContainer.REMOVE_COUNT_CHANGE -= OnRemoveUnitCountChange;
            _removeTroopsContainer.REMOVE_CLICK -= OnRemoveClick;
            _topContainer.Unmediate();
            _unitTypeContainer.Unmediate();
            _unitCharacteristicsContainer.Unmediate();
            _removeTroopsContainer.Undediate();
            _topContainer = null;
            _unitTypeContainer = null;
            _unitCharacteristicsContainer = null;
            _removeTroopsContainer = null;
        }

        public override void ShowEnd()
        {
            base.ShowEnd();
            // Data has to be an InfoUnitWindowData; the next line reads from it directly.
            _data = Data as InfoUnitWindowData;
            _unitRecord = _unitRecordMap.GetById(_data.UnitId);
            _unitLevelRecord = _unitRecord.GetLevelInfo(_data.UnitLevel);

            _topContainer.SetData(_unitLevelRecord);
            _unitTypeContainer.SetData(_unitRecord, _unitLevelRecord);
            _unitCharacteristicsContainer.SetData(_unitRecord, _unitLevelRecord, _data.UnitLevel);

            // The slider selection starts at one unit on each show.
            _removeUnitCount = 1;
            // For units outside the player's location, the count from the data is shown and the
            // dissolve panel is hidden. For own-location units, live counts are read instead.
            if (_data.FromSelfLocation)
            {
                var location = _locationModel.Current;
                if (location != null && location.IsSelf)
                {
                    if (_data.DataType == InfoWindowDataPath.FROM_LOCATION)
                    {
                        _locationUnitPoolLogic = location.Logics.Get<LocationUnitPool>();
                        var count = _locationUnitPoolLogic.GetUnitCountByIdLevel(_data.UnitId, _data.UnitLevel);
                        // A zero count hides the panel and skips the pool subscription, so
                        // UpdateAfterChangePool is not wired for this show.
                        _removeTroopsContainer.Visible(count > 0);
                        if (count > 0)
                        {
                            // Removed again in HideEnd. The handler re-reads the count and closes
                            // the window once it reaches zero.
                            _locationUnitPoolLogic.POOL_CHANGE += UpdateAfterChangePool;
                            _removeTroopsContainer.SetUnitCount(count);
                            _topContainer.SetTotalUnitCountValue(count);
                        }
                    }
                    else if (_data.DataType == InfoWindowDataPath.FROM_GARRISON)
                    {
                        _locationGarrisonLogic = location.Logics.Get<LocationGarrisonLogic>();
                        _currentGarrisonComponent = _locationGarrisonLogic.GetByObjectId(_data.ObjectId);
                        // The garrison count is read once here. There is no change subscription on
                        // this path, so it is only refreshed from OnRemoveConfirm.
                        var count = _currentGarrisonComponent.GetSlotUnitCount(_data.SlotId);
                        _removeTroopsContainer.Visible(count > 0);
                        // Unlike the pool branch, the slider and header are set here even when the
                        // count is 0.
                        _removeTroopsContainer.SetUnitCount(count);
                        _topContainer.SetTotalUnitCountValue(count);
                    }
                }
            }
            else
            {
                _removeTroopsContainer.Visible(false);
                _topContainer.SetTotalUnitCountValue(_data.Count);
            }

            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
            CheckLockDissolveButton();
            // Runs once now and then on every CHANGED event, keeping the button's look in step
            // with BaseUnderAttack.
            _activeFightsManager.CHANGED += CheckLockDissolveButton;
        }

        public override void HideEnd()
        {
            base.HideEnd();
            // The pool logic is only set once a pool-path show has happened, hence the null check.
            if (_locationUnitPoolLogic != null)
            {
                _locationUnitPoolLogic.POOL_CHANGE -= UpdateAfterChangePool;
            }

            if (_activeFightsManager != null)
            {
                _activeFightsManager.CHANGED -= CheckLockDissolveButton;
            }
        }

        private void OnRemoveUnitCountChange(int count)
        {
            _removeUnitCount = count;
        }

        private void OnRemoveClick()
        {
            // Checked again when the button is clicked. While the base is under attack, an error
            // notification is shown instead of the disband window.
            if(_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
                return;
            }
            
            // The confirm window gets the unit id, level and slider count (for example 3 units of
            // level 2), and calls OnRemoveConfirm when the player confirms.
            _windowManager.Open(WindowId.TROOPS_DISBAND, new TroopsDisbandWindowData(new Common.Data.ItemLevelCount(_data.UnitId, _data.UnitLevel, _removeUnitCount), OnRemoveConfirm));
        }

        private void OnRemoveConfirm()
        {
            // The data path decides which removal action is queued and which count is refreshed.
            if (_data.DataType == InfoWindowDataPath.FROM_LOCATION)
            {
                _actionManager.AddAction(new ActionRemoveUnitsFromPool(_data.UnitId, _data.UnitLevel, _removeUnitCount));
                // The count is re-read right after queuing. On the pool path, POOL_CHANGE can
                // trigger this same refresh again.
                UpdateAfterChangePool();
            }
            else if (_data.DataType == InfoWindowDataPath.FROM_GARRISON)
            {
                _actionManager.AddAction(new ActionRemoveUnitsFromGarrison(_data.ObjectId, _data.SlotId, _data.UnitId, _data.UnitLevel, _removeUnitCount));
                UpdateAfterChangeGarrison();
            }
        }

        private void UpdateAfterChangePool()
        {
            // A count of 0 closes the window; for example, removing 5 of 5 units closes it.
            // Otherwise the header shows the new count and the slider is reset with its selection
            // back at 1.
            var count = _locationUnitPoolLogic.GetUnitCountByIdLevel(_data.UnitId, _data.UnitLevel);
            if (count > 0)
            {
                _topContainer.SetTotalUnitCountValue(_locationUnitPoolLogic.GetUnitCountByIdLevel(_data.UnitId, _data.UnitLevel));
                _removeTroopsContainer.SetUnitCount(count);
            }
            else
            {
                Close(false);
            }
        }

        private void UpdateAfterChangeGarrison()
        {
            // Same as UpdateAfterChangePool, but it reads the garrison slot stored in ShowEnd.
            var count = _currentGarrisonComponent.GetSlotUnitCount(_data.SlotId);
            if (count > 0)
            {
                _topContainer.SetTotalUnitCountValue(count);
                _removeTroopsContainer.SetUnitCount(count);
            }
            else
            {
                Close(false);
            }
        }

        private void CheckLockDissolveButton()
        {
            _removeTroopsContainer.LockDissolveButton(_activeFightsManager.BaseUnderAttack);
        }
        
        private void Localize()
        {
            _topContainer.Localize();
            _unitTypeContainer.Localize();
            _unitCharacteristicsContainer.Localize();
            _removeTroopsContainer.Localize();
        }
    }
}
