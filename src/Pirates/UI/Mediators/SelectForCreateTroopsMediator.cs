/*
 * Runs the unit-creation tab, laying out one group of level tiles per non-hero unit and keeping
 * them in step with the player's own location. Mediate builds the groups once, sorted by
 * trainPosition. Each Show fetches the location's resource, training, count, food and alive-unit
 * logics, then revalidates tiles, refreshes unit counts, marks any unit in training and fills the
 * bottom bar. While training runs, timer ticks drive the active tile's countdown, and a
 * FINISH_TRAIN event triggers a new validation and count. Clicking a tile opens the create-unit
 * window for that unit id and level.
 */
using Assets.Scripts.UI.Windows.SelectForCreateTroopsWindow.Mediators;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.UI.Mediators
{
    public class SelectForCreateTroopsMediator
    {
        /// <summary>
        /// This is the main dictionary. 
        /// Key: Unit id
        /// Value: Mediator
        /// </summary>
        private Dictionary<int, CreateUnitsGroupItemMediator> _collection = new Dictionary<int,CreateUnitsGroupItemMediator>();

        #region Injections
        [Inject]
        private UnitRecordMap _unitRecord;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private IInjector _injector;
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private TimerManager _timerManager;
        [Inject]
        private IWindowsManager _windowsManager;
        #endregion

        #region Private variables
        /// <summary>
        /// Show assigns these logic fields only for the player's own location, and the handlers
        /// that read them are subscribed only after that assignment.
        /// </summary>
        private ResourceLogic _resourceLogic;
        private LocationTotalAliveUnits _locationTotalAliveUnits;
        private LocationUnitEatLogic _locationUnitEatLogic;
        private LocationUnitTrainLogic _locationUnitTrainLogic;
        private LocationUnitCountLogic _locationUnitCountLogic;
        private string _currentLanguage;
        private CreateUnitsItemMediator _trainingUnit;
        private SelectForCreateTroopsContainerView _view;
        #endregion

        public void Mediate(SelectForCreateTroopsContainerView value)
        {
            _view = value;
            _collection.Clear();
            AddUnitItems();
        }

        public void Unmediate()
        {
            RemoveListeners();
            _view = null;
        }

        #region UI
        public void Show()
        {
            var location = _locationModel.Current;

            // Only the player's own location is used. Anywhere else, Show returns before
            // subscribing, so Hide has nothing to remove while the logic fields are unassigned.
            if (location != null && location.IsSelf)
            {
                _resourceLogic = location.Logics.Get<ResourceLogic>();
                _locationUnitTrainLogic = location.Logics.Get<LocationUnitTrainLogic>();
                _locationUnitCountLogic = location.Logics.Get<LocationUnitCountLogic>();
                _locationUnitEatLogic = location.Logics.Get<LocationUnitEatLogic>();
                _locationTotalAliveUnits = location.Logics.Get<LocationTotalAliveUnits>();
            }
            else
            {
                return;
            }

            // This subscription is paired with the removal in Hide.
            _locationUnitTrainLogic.FINISH_TRAIN += OnFinishTrain;

            ValidateItems();
            ValidateCurrentUnitCount();
            // Runs after ValidateItems, so the in-progress mode set on the training tile is not
            // overwritten by SetValidationData's normal or lock mode.
            CheckproduceUnits();
            SetBottomContainerData();

            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        public void Hide()
        {
            if (_locationUnitTrainLogic != null)
            {
                _locationUnitTrainLogic.FINISH_TRAIN -= OnFinishTrain;
            }
        }

        private void ValidateItems()
        {
            foreach (var var in _collection.Values)
            {
                var.ValidateItems();
            }
        }

        private void ValidateCurrentUnitCount()
        {
            foreach (var var in _collection.Values)
            {
                var.ValidateUnitCount(_locationTotalAliveUnits);
            }
        }

        private void CheckproduceUnits()
        {
            // A positive remaining time is taken to mean a unit is training, and the first entry
            // of the training collection identifies it.
            if(_locationUnitTrainLogic.RemainingTime > 0f)
            {
                var trainingUnit = _locationUnitTrainLogic.Collection.First();
                // Groups are keyed by unit id and tiles by level, so the training entry's id and
                // level select exactly one tile.
                var unitGroup = _collection.GetValue(trainingUnit.id);
                _trainingUnit = unitGroup.Collection.GetValue(trainingUnit.level);

                _trainingUnit.SetTrainingMode(_locationUnitTrainLogic);

                // OnTick removes itself once training has ended.
                _timerManager.TICK += OnTick;
            }
        }

        #endregion

        #region Private methods
        private void AddUnitItems()
        {
            // Groups appear in ascending trainPosition order; hero records are skipped and get no
            // group.
            var items = _unitRecord.Collection.OrderBy(x => x.trainPosition);

            foreach (var var in items)
            {
                if(var.IsHero == false)
                {
                    AddUnitItemGroup(var);
                }
            }
        }

        private void AddUnitItemGroup(UnitRecord data)
        {
            var view = _view.AddItemView();

            CreateUnitsGroupItemMediator mediator = new CreateUnitsGroupItemMediator();
            _injector.Inject(mediator);
            mediator.Mediate(view);

            mediator.SetBaseData(data);
            mediator.UNIT_CLICK += OnUnitClick;

            _collection.Add(data.id, mediator);
        }

        private void RemoveListeners()
        {
            // Removes the tick handler in case the tab is torn down while a training countdown is
            // still running.
            _timerManager.TICK -= OnTick;

            foreach (var var in _collection.Values)
            {
                var.UNIT_CLICK -= OnUnitClick;
                var.Unmediate();
            }
        }

        private void SetBottomContainerData()
        {
            _view.BottomContainer.SetTroopsCountValue(_locationTotalAliveUnits.TotalUnitCount.ToString());
            _view.BottomContainer.SetTroopsProductionValue(_locationUnitEatLogic.TotalFoodConsumption, _resourceLogic.GetHourlyRate(2, false), _localizationManager.Get(UIText.Per_Hour));
        }

        private void OnTick()
        {
            // While time remains, each tick redraws the countdown. Once it reaches zero, the tile
            // is revalidated to leave training mode, the handler removes itself, and the training
            // tile reference is cleared.
            if(_trainingUnit != null && _locationUnitTrainLogic.RemainingTime > 0f)
            {
                _trainingUnit.Tick();
            }
            else
            {
                if (_trainingUnit != null)
                {
                    _trainingUnit.SetValidationData();
                }
                _timerManager.TICK -= OnTick;
                _trainingUnit = null;
            }
        }

        private void OnUnitClick(int id, int level)
        {
            _windowsManager.Open(true,WindowId.CREATE_UNIT,new CreateTroopsWindowData(id,level));
        }

        private void OnFinishTrain()
        {
            // When training finishes, tiles are revalidated and the unit counts and bottom bar are
            // redrawn.
            ValidateItems();
            ValidateCurrentUnitCount();
            SetBottomContainerData();
        }

        private void Localize()
        {
            _view.SetContainertitleText(_localizationManager.Get("unit_creation_empty"));
            _view.BottomContainer.SetTroopsCountText(_localizationManager.Get("building_capacity_unit"));
            _view.BottomContainer.SetTroopsProductionText(_localizationManager.Get("food_production_consumption"));

            // Each group passes this call on to its placeholder tile.
            foreach (var var in _collection.Values)
            {
                var.Localize();
            }
        }
        #endregion
    }
}
