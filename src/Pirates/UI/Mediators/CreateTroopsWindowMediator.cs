/*
 * Drives the troop creation window for one unit id and level, splitting the work among four child
 * mediators: the header, the create and progress controls, the unit type list and the stat
 * parameters. Mediate builds, injects and binds the children and hooks their clicks, and UnMediate
 * undoes all of it. Each ShowEnd reads the window data and pushes the unit into every child. When
 * the current location is the player's own, ShowEnd also subscribes to that location's training
 * and unit count logic. Clicks become queued actions on the action manager or open follow-up
 * windows. HideEnd detaches the logic events and writes the chosen count back into the data.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Managers;
using Pirates.Types;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class CreateTroopsWindowMediator : BaseWindowMediator<CreateTroopsWindowView>
    {
        [Inject]
        Injector _injector;
        [Inject]
        LocalizationManager _localizationManager;
        [Inject]
        ValidationManager _validationManager;
        [Inject]
        ActionManager _actionManager;
        [Inject]
        private LocationModel _locationModel;

        /// <summary>
        /// The child mediators are created in Mediate and unmediated in UnMediate, so they persist
        /// across repeated shows of the window.
        /// </summary>
        private CreateTroopsTopContainerMediator _topContainer;
        private CreateTroopsConditionalContainerMediator _conditionalContainer;
        private CreateTroopsTypeUnitsContainerMediator _unitTypeContainer;
        private CreateTroopsParametersContainerMeditor _parametersContainer;

        /// <summary>
        /// These are set only in ShowEnd, and only when the current location is the player's own;
        /// HideEnd detaches from them only when both are set.
        /// </summary>
        private LocationUnitTrainLogic _trainLogic;
        private LocationUnitCountLogic _locationUnitCountLogic;

        /// <summary>
        /// The window data is cast in ShowEnd, and HideEnd overwrites its Count with the selected
        /// count, so reopening with the same data object restores the slider position.
        /// </summary>
        private CreateTroopsWindowData _data;

        /// <summary>
        /// Holds the language last applied by Localize; it starts null, so the first show localizes
        /// and later shows do it again only after the language changes.
        /// </summary>
        private string _currentLanguage;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            _topContainer = new CreateTroopsTopContainerMediator();
            _conditionalContainer = new CreateTroopsConditionalContainerMediator();
            _unitTypeContainer = new CreateTroopsTypeUnitsContainerMediator();
            _parametersContainer = new CreateTroopsParametersContainerMeditor();
            // Injection comes before Mediate so that each child's injected dependencies are
            // present when it binds to its sub-view.
            _injector.Inject(_topContainer);
            _injector.Inject(_conditionalContainer);
            _injector.Inject(_unitTypeContainer);
            _injector.Inject(_parametersContainer);
            _topContainer.Mediate(Target.TopContainerView);
            _conditionalContainer.Mediate(Target.ConditionalContainerView);
            _unitTypeContainer.Mediate(Target.TypeUnitsContainerView);
            _parametersContainer.Mediate(Target.ParametersCintainerView);
            // Every handler added here is removed in UnMediate, so keep the two lists in step when
            // adding an event.
            _topContainer.ICON_CLICK += OnUnitIconClick;
            _conditionalContainer.CREATE_CLICK += OnCreateClick;
            _conditionalContainer.INSTANT_INSTANT_CREATE += OnInstantClick;
            _conditionalContainer.CANCEL_CREATE_CLICK += OnCancelClick;
            _conditionalContainer.CAUSE_CLICK += OnCauseClick;
            _conditionalContainer.ACCELERATE_CLICK += OnAccelerateClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            _topContainer.ICON_CLICK -= OnUnitIconClick;
            _conditionalContainer.CREATE_CLICK -= OnCreateClick;
            _conditionalContainer.INSTANT_INSTANT_CREATE -= OnInstantClick;
            _conditionalContainer.CANCEL_CREATE_CLICK -= OnCancelClick;
            _conditionalContainer.CAUSE_CLICK -= OnCauseClick;
            _conditionalContainer.ACCELERATE_CLICK -= OnAccelerateClick;
            _topContainer.Unmediate();
            _conditionalContainer.Unmediate();
            _unitTypeContainer.Unmediate();
            _parametersContainer.Unmediate();
        }

        public override void ShowEnd()
        {
            base.ShowEnd();
            // The as cast gives null for any other data type, and the reads of _data below would
            // then throw, so this window must be opened with CreateTroopsWindowData.
            _data = Data as CreateTroopsWindowData;
            Location location = _locationModel.Current;
            // Training and unit count logic are used only for the player's own location; for other
            // locations the children are still filled, but no total count is set and no live
            // updates arrive.
            if (location.IsSelf)
            {
                _trainLogic = location.Logics.Get<LocationUnitTrainLogic>();
                _locationUnitCountLogic = location.Get<LocationUnitCountLogic>();
                _locationUnitCountLogic.CHANGE += OnUnitCountLogicChange;
                _trainLogic.START_TRAIN += OnTrainLogicStart;
                _trainLogic.FINISH_TRAIN += OnTrainLogicFinish;
                _trainLogic.CANCEL_TRAIN += OnTrainLOgicCancel;
            }
            
            _topContainer.SetData(_data.UnitId, _data.UnitLevel);
            // A stored Count of zero or less falls back to one, so a first open selects one unit,
            // while a count of 15 saved by HideEnd comes back as 15.
            _conditionalContainer.SetData(_data.UnitId, _data.UnitLevel, _data.Count > 0 ? _data.Count : 1);
            _parametersContainer.SetData(_data.UnitId, _data.UnitLevel);
            if (location.IsSelf)
                _topContainer.SetTotalUnitCountValue(_locationUnitCountLogic.GetUnitCountByIdAndLevel(_data.UnitId, _data.UnitLevel));
            _unitTypeContainer.SetData(_data.UnitId, _data.UnitLevel);
            
            if(_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
            // Registers the view under this window's UI key; HideEnd reverses this with UnlinkUIs.
            LinkUIKey(UILinkKey.CreateTroopsWindowView, Target);
        }

        public override void HideEnd()
        {
            base.HideEnd();
            // Both logics are set only when ShowEnd ran for the player's own location, so this
            // check matches the subscriptions made there.
            if (_trainLogic != null && _locationUnitCountLogic != null)
            {
                _locationUnitCountLogic.CHANGE -= OnUnitCountLogicChange;
                _trainLogic.START_TRAIN -= OnTrainLogicStart;
                _trainLogic.FINISH_TRAIN -= OnTrainLogicFinish;
                _trainLogic.CANCEL_TRAIN -= OnTrainLOgicCancel;
            }
            // The selection is saved before Dispose so that the next ShowEnd can restore it.
            _data.Count = _conditionalContainer.SelectUnitCount;
            _conditionalContainer.Dispose();
            UnlinkUIs();
        }

        private void OnCreateClick()
        {
            // A remaining time of zero or less means nothing is training, so resources are
            // validated and a produce action is queued; otherwise the first queued training entry
            // is shown in the parallel process window.
            if(_trainLogic.RemainingTime <= 0f) 
            {
                List<ValidationResult> resource;
                _validationManager.ValidateCustomResourceCount(_conditionalContainer.ResourceForCreate, out resource, GameActionType.Produce, GameObjectType.Unit);
                // The action manager receives the validation list together with the action; the
                // produce data carries the id, the level and the selected count, with its flag set
                // to false.
                _actionManager.AddAction(resource, new ActionProduceUnitData(new global::Common.Data.ItemLevelCount(_data.UnitId, _data.UnitLevel, _conditionalContainer.SelectUnitCount), false));
            }
            else
            {
                var unitSchedule = _trainLogic.Collection;
                if (unitSchedule != null && unitSchedule.Any())
                {
                    var element = unitSchedule.First();
                    // The parallel process window gets the running entry's id, level and count,
                    // plus this window's id and data.
                    ParallelProcessWindowData data = new ParallelProcessWindowData();
                    data.Id = element.id;
                    data.ObjectType = GameObjectType.Unit;
                    data.Level = element.level;
                    data.WindowId = WindowId.CREATE_UNIT;
                    data.WindowData = _data;
                    data.ActionType = GameActionType.Produce;
                    data.Count = element.count;
                    _windowManager.Open(WindowId.PARALLEL_PROCESS, data);
                }
            }
        }

        private void OnInstantClick()
        {
            // The path is built with a fresh data object for the same unit and level, which
            // carries no selected count.
            PathWindow path = new PathWindow(WindowId.CREATE_UNIT, new CreateTroopsWindowData(_data.UnitId, _data.UnitLevel));
            // Both actions are queued together in this order: first spend the instant crystal
            // price, then produce the selected count with the flag set to true.
            _actionManager.AddAction(new ActionBase[]{
                                                        new ActionSpendResource((int)ResourceType.CRYSTAL, _conditionalContainer.InstantPrice, path),
                                                        new ActionProduceUnits(new global::Common.Data.ItemLevelCount(_data.UnitId, _data.UnitLevel, _conditionalContainer.SelectUnitCount), true)
                                                     });
        }

        private void OnCancelClick()
        {
            // Cancelling asks for confirmation first; only the confirm callback, OnCancelConfirm,
            // queues the cancel action.
            ConfirmationWindowData data = new ConfirmationWindowData("cancel_process_up", "cancel_process", OnCancelConfirm, null, false);
            _windowManager.Open(WindowId.CONFIRMATION_WINDOW, data);
        }

        private void OnCauseClick(ValidationResult cause)
        {
            // Only card requirements lead anywhere: they open the bonus upgrade window for that
            // card, with the required value as chain data, while every other requirement type does
            // nothing.
            if(cause.RequirementItemRecord.type == RequirementType.Card)
            {
                BonusUpgradeWindowData data = new BonusUpgradeWindowData(cause.RequirementItemRecord.id, string.Empty, null);
                data.SetActionChainData(new ActionChainWindowItemData(cause.RequirementItemRecord.id, cause.RequirementItemRecord.value, 0, GameObjectType.Card));
                _windowManager.Open(true, WindowId.BONUS_UPGRADE_WINDOW, data);
            }
        }

        private void OnAccelerateClick()
        {
            // The acceleration action receives the train logic and this window's data, along with
            // the unit and produce types.
            _actionManager.AddAction(new ActionBase[]{new AccelerationAction(0, GameObjectType.Unit, GameActionType.Produce, _trainLogic, _data, 59)});
        }
          
        private void OnCancelConfirm()
        {
            _actionManager.AddAction(new ActionBase[]{ new ActionCancelCreateUnit()});
        }

        /// <summary>
        /// Starting a training resets the conditional container to a count of one, and the cancel
        /// handler below does the same.
        /// </summary>
        private void OnTrainLogicStart()
        {
            _conditionalContainer.SetData(_data.UnitId, _data.UnitLevel, 1);
        }

        /// <summary>
        /// A finished training changes the owned units, so every child is refreshed and the total
        /// for this id and level is read again from the count logic.
        /// </summary>
        private void OnTrainLogicFinish()
        {
            _topContainer.SetData(_data.UnitId, _data.UnitLevel);
            _conditionalContainer.SetData(_data.UnitId, _data.UnitLevel, 1);
            _parametersContainer.SetData(_data.UnitId, _data.UnitLevel);
            _topContainer.SetTotalUnitCountValue(_locationUnitCountLogic.GetUnitCountByIdAndLevel(_data.UnitId, _data.UnitLevel));
            _unitTypeContainer.SetData(_data.UnitId, _data.UnitLevel);
        }

        private void OnTrainLOgicCancel()
        {
            _conditionalContainer.SetData(_data.UnitId, _data.UnitLevel, 1);
        }

        /// <summary>
        /// Only the top container is refreshed here; the total count value set in ShowEnd is not
        /// read again.
        /// </summary>
        private void OnUnitCountLogicChange()
        {
            _topContainer.SetData(_data.UnitId, _data.UnitLevel);
        }

        private void OnUnitIconClick()
        {
        }

        /// <summary>
        /// Sets the window title first, then asks each child to localize its own labels.
        /// </summary>
        private void Localize()
        {            
            Target.TitleLabel = _localizationManager.Get("unit_creation");
            _topContainer.Localize();
            _conditionalContainer.Localize();
            _parametersContainer.Localize();
            _unitTypeContainer.Localize();
        }     
    }
}
