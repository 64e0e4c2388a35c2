/*
 * Opens the buy-and-use window in acceleration mode for a running process: a quest timer, building
 * construction or type change, hero item craft, card research, unit production or healing, or a
 * march. Do picks a builder by GameObjectType, fills a BuyAndUseObjectData with titles, progress
 * values and an AcceleratedItem naming what to speed up, then opens the window. The constructor
 * used decides which timer source is set: card and craft data read _component; unit, march and
 * building data read _iremainingTime; quest data reads _questManager. Each object type must
 * therefore be paired with the matching constructor.
 */
using Pirates.Managers.ActionData;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.WindowsData;
using MVC;
using Common;
using Pirates.Records;
using Locations;
using Pirates.Types;
using ItemActionType = global::Types.ItemActionType;
using Locations.Managers;
using Locations.Logics;
using Locations.Components;

namespace Pirates.Managers.Actions
{
    public class AccelerationAction : ActionBase
    {
        [Injection.Inject]
        protected IWindowsManager _windowsManager = null;

        [Injection.Inject]
        private QuestManager _questManager;

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private LocalizationManager _localizationManager = null;

        [Injection.Inject]
        private CardsRecordMap _cardsRecordMap;

        [Injection.Inject]
        private CardManager _cardManager;

        private BuyAndUseObjectData _data;

        /// <summary>
        /// A value of -1 or 0 means the window is opened on its own; any other value is cast to a
        /// WindowId and passed as the window to go back to.
        /// </summary>
        private int _windowID;

        private int _itemID;

        private GameObjectType _objType;

        /// <summary>
        /// Timer source for card and craft acceleration; only the first constructor sets it.
        /// </summary>
        private IActionTimeComponent _component;

        /// <summary>
        /// Timer source for unit, march and building acceleration; only the second constructor sets
        /// it.
        /// </summary>
        private IRemainingTime _iremainingTime;

        /// <summary>
        /// Sent with the return window; the quest constructor fills it with a QuestData whose
        /// CloseAllRewards is false.
        /// </summary>
        private WindowData _windowData;

        private GameActionType _actionType;

        /// <summary>
        /// Looked up again from the current location on every building request rather than
        /// injected.
        /// </summary>
        private LocationBuildingManager _locationBuildingManager;

        public AccelerationAction(int itemID, GameObjectType objType, GameActionType actionType,
            IActionTimeComponent component, WindowData windowData = null, int windowID = -1)
        {
            _itemID = itemID;
            _objType = objType;
            _windowID = windowID;
            _component = component;
            _windowData = windowData;
            _actionType = actionType;
        }

        public AccelerationAction(int itemID, GameObjectType objType, GameActionType actionType,
            IRemainingTime remaningTime, WindowData windowData = null, int windowID = -1)
        {
            _itemID = itemID;
            _objType = objType;
            _windowID = windowID;
            _iremainingTime = remaningTime;
            _windowData = windowData;
            _actionType = actionType;
        }

        /// <summary>
        /// Quest form: stores the given quest manager and builds its own return-window data. No
        /// timer source or action type is set, and SetQuestData needs neither.
        /// </summary>
        public AccelerationAction(int itemID, GameObjectType objType, QuestManager questManager, int windowID = -1)
        {
            _itemID = itemID;
            _objType = objType;
            _windowID = windowID;
            _questManager = questManager;

            _windowData = new QuestData() { CloseAllRewards = false };
        }

        public override bool Do()
        {
            _data = GetData(_itemID, _objType);

            // Without a return window, the window opens directly; otherwise a PathWindow carrying
            // _windowID and _windowData is passed along with the data.
            if (_windowID == -1 || _windowID == 0)
            {
                _windowsManager.Open(true, WindowId.BUY_AND_USE_OBJECT, _data);
            }
            else
            {
                _windowsManager.Open(WindowId.BUY_AND_USE_OBJECT, _data, new PathWindow() { Id = (WindowId)_windowID, data = _windowData });
            }

            // Returns true even when GetData produced null and the window was opened with null
            // data.
            return true;
        }

        private BuyAndUseObjectData GetData(int itemID, GameObjectType objType)
        {
            // Types not listed here give null, as do builders that cannot find what they need.
            switch (objType)
            {
                case GameObjectType.TimeQuest:

                    return SetQuestData(itemID);


                case GameObjectType.Building:

                    return SetBuildingData(itemID);


                case GameObjectType.HeroItem:

                    return SetCraftData(itemID);

                case GameObjectType.Card:

                    return SetCardData(itemID);

                case GameObjectType.Unit:

                    return SetUnitData();

                case GameObjectType.March:

                    return SetMarchData();
            }

            return null;
        }

        private BuyAndUseObjectData SetCardData(int itemID)
        {
            var cardRecord = _cardsRecordMap.GetItemById(itemID);
            // The level read here is printed after the localized "to" in the progress title,
            // between the card's localized name and the localized "level".
            var level = _cardManager.GetLevelById(itemID);

            if (cardRecord == null)
            {
                return null;
            }

            var data = new BuyAndUseObjectData
            {
                ActionType = ItemActionType.Acceleration,
                AdditionalTitleText = _localizationManager.Get("process_in_progress"),
                Title = "speed_up_process",
                State = ViewState.ProgressBar,
                ShowFreeButton = false,
                ResourceID = -1,
                IsQuest = false,
                MaxProgressValue = _component.TotalTime,
                ProgressValue = _component.RemainingTime,
                TargetValue = _component.RemainingTime,
                ProgressTitle = string.Format(@"{0} {1} {2} {3} {4}",
                _localizationManager.Get(UIText.ResearchUpgrade), _localizationManager.Get(cardRecord.name), _localizationManager.Get("to"), level,
                _localizationManager.Get("level")),

                ShowFreeButtonHandler = () =>
                {
                    // The free button is shown only once the component reports that it can
                    // complete.
                    return _component.CanComplete;
                },

                OnFreeButtonPressHandler = () =>
                {
                    // Queues a finish action for this card's level change, then closes the window
                    // currently on top.
                    AddNewQueue(new ActionFinishProcess(GameObjectType.Card, GameActionType.ChangeLevel, itemID));
                    _windowsManager.Close(_windowsManager.CurrentWindow, false);
                },

                ProgressAction = () =>
                {
                    // Polled by the window so the bar follows the live remaining time instead of
                    // the snapshot taken when the data was built.
                    return _component.RemainingTime;
                },

                AcceleratedItem = new AcceleratedItem
                {
                    id = itemID,
                    objType = GameObjectType.Card,
                    actionType = GameActionType.ChangeLevel
                }
            };

            return data;
        }

        private BuyAndUseObjectData SetCraftData(int itemID)
        {
            // Same layout as the card data, but no free button handlers are set. The
            // AcceleratedItem names a HeroItem Produce process.
            var data = new BuyAndUseObjectData
            {
                ActionType = ItemActionType.Acceleration,
                AdditionalTitleText = _localizationManager.Get("process_in_progress"),
                Title = "speed_up_process",
                State = ViewState.ProgressBar,
                ShowFreeButton = false,
                ResourceID = -1,
                IsQuest = false,
                MaxProgressValue = _component.TotalTime,
                ProgressValue = _component.RemainingTime,
                TargetValue = _component.RemainingTime,
                ProgressTitle = "speed_up",
                ProgressAction = () =>
                {
                    return _component.RemainingTime;
                },

                AcceleratedItem = new AcceleratedItem
                {
                    id = itemID,
                    objType = GameObjectType.HeroItem,
                    actionType = GameActionType.Produce
                }
            };


            return data;
        }

        private BuyAndUseObjectData SetUnitData()
        {
            string title = string.Empty;

            // Only Produce and Recover get a title; any other action type leaves it empty.
            if (_actionType == GameActionType.Produce)
            {
                title = "unit_creation_process";
            }
            else if (_actionType == GameActionType.Recover)
            {
                title = "unit_heal_process";
            }

            // The AcceleratedItem id is 0, so unit acceleration is described only by object type
            // and action type.
            var data = new BuyAndUseObjectData
            {
                ActionType = ItemActionType.Acceleration,
                AdditionalTitleText = _localizationManager.Get("process_in_progress"),
                Title = "speed_up_process",
                State = ViewState.ProgressBar,
                ShowFreeButton = false,
                ResourceID = -1,
                IsQuest = false,
                MaxProgressValue = _iremainingTime.TotalTime,
                ProgressValue = _iremainingTime.RemainingTime,
                TargetValue = _iremainingTime.RemainingTime,
                ProgressTitle = title,
                ProgressAction = () =>
                {
                    return _iremainingTime.RemainingTime;
                },
                AcceleratedItem = new AcceleratedItem
                {
                    id = 0,
                    objType = GameObjectType.Unit,
                    actionType = _actionType
                },
            };

            return data;
        }

        private BuyAndUseObjectData SetMarchData()
        {
            // March acceleration uses percent-based items sorted by DecreaseNominal. A positive
            // TotalTime selects the outgoing text, otherwise the return text. Unlike the other
            // builders, no TargetValue is set.
            var data = new BuyAndUseObjectData
            {
                ActionType = ItemActionType.AccelerationPercent,
                Title = "speed_up_process",
                AdditionalTitleText = _iremainingTime.TotalTime > 0 ? _localizationManager.Get("arch_marche_outgoing") : _localizationManager.Get("arch_marche_return"),
                State = ViewState.ProgressBar,
                ShowFreeButton = false,
                ResourceID = -1,
                IsQuest = false,
                MaxProgressValue = _iremainingTime.TotalTime,
                ProgressValue = _iremainingTime.RemainingTime,
                ProgressTitle = "march_speed_up",
                SortType = SortType.DecreaseNominal,
                ProgressAction = () =>
                {
                    return _iremainingTime.RemainingTime;
                },
                AcceleratedItem = new AcceleratedItem()
                {
                    id = _itemID,
                    objType = GameObjectType.March,
                    actionType = _actionType
                }

            };
            return data;
        }

        private BuyAndUseObjectData SetBuildingData(int itemID)
        {
            // The manager comes from whichever location is current now. A missing manager, a
            // missing building or a building without BuildingInfo gives null.
            _locationBuildingManager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
            if (_locationBuildingManager == null)
            {
                return null;
            }


            var data = new BuyAndUseObjectData();
            data.ActionType = ItemActionType.Acceleration;
            data.Title = "speed_up_process";
            data.State = ViewState.ProgressBar;

            data.AdditionalTitleText = _localizationManager.Get("process_in_progress");

            var building = _locationBuildingManager.Get(itemID);

            if (building == null || building.BuildingInfo == null)
            {
                return null;
            }

            if (_actionType == GameActionType.ChangeLevel)
            {
                // Level 0 is treated as new construction; otherwise the title names the next
                // level, so a level 2 building reads as upgrading to 3.
                if (building.Level == 0)
                {
                    data.ProgressTitle = string.Format(@"{0} {1}", _localizationManager.Get("buliding_bldng"), _localizationManager.Get(building.BuildingInfo.name));
                }
                else
                {
                    data.ProgressTitle = string.Format(@"{0} {1} {2} {3} {4}",
                         _localizationManager.Get("updrading_bldng"), _localizationManager.Get(building.BuildingInfo.name), _localizationManager.Get("to"), building.Level + 1, _localizationManager.Get("level"));
                }
            }

            // For action types other than ChangeLevel and ChangeType, ProgressTitle is left unset.
            if (_actionType == GameActionType.ChangeType)
            {
                data.ProgressTitle = string.Format(@"{0} {1}", _localizationManager.Get("ch_type_bldng"), _localizationManager.Get(building.BuildingInfo.name));
            }

            data.ShowFreeButton = false;
            data.ResourceID = -1;

            // With the component constructor, _iremainingTime is null, so the data carries no
            // progress values, handlers or AcceleratedItem.
            if (_iremainingTime != null)
            {
                data.MaxProgressValue = _iremainingTime.TotalTime;
                data.ProgressValue = _iremainingTime.RemainingTime;
                data.TargetValue = data.ProgressValue;

                data.ProgressAction = () =>
                {
                    return _iremainingTime.RemainingTime;
                };

                data.ShowFreeButtonHandler = () =>
                {
                    return _iremainingTime.CanComplete;
                };

                // Queues a finish for this building and action type, then closes the top window if
                // a window manager was injected.
                data.OnFreeButtonPressHandler = () =>
                {
                    AddNewQueue(new ActionFinishProcess(_objType, _actionType, itemID));
                    if (_windowsManager != null)
                    {
                        _windowsManager.Close(_windowsManager.CurrentWindow, false);
                    }
                };

                data.AcceleratedItem = new AcceleratedItem();
                data.AcceleratedItem.id = itemID;
                data.AcceleratedItem.objType = _objType;
                data.AcceleratedItem.actionType = _actionType;
            }

            data.IsQuest = false;

            return data;
        }

        private BuyAndUseObjectData SetQuestData(int itemID)
        {
            var data = new BuyAndUseObjectData();
            data.ActionType = ItemActionType.Acceleration;
            data.Title = "speed_up_process";
            data.State = ViewState.ProgressBar;
            data.ProgressTitle = "quest_performing";
            data.ShowFreeButton = false;
            data.ResourceID = -1;

            data.AdditionalTitleText = _localizationManager.Get("process_in_progress");
            // A missing manager is logged and yields null. The second check uses the type's
            // conversion to bool, and progress values are filled only when it is true.
            if (_questManager == null)
            {
                UnityEngine.Debug.LogFormat(@"<color=olive><size=15><b>{0}</b></size></color>", ("quest manager is null"));
                return null;
            }

            if (_questManager)
            {
                var quest = _questManager.GetQuest(itemID);

                // Without a quest, the max progress and name stay at their defaults, and the
                // accelerated item id falls back to itemID.
                if (quest != null)
                {
                    data.MaxProgressValue = quest.MaxQuestValue;
                    data.ProgressName = quest.LocalizedDescription;
                }

                // The remaining quest time is used as both the starting and the target value; the
                // lambda below re-reads it for live updates.
                data.ProgressValue = _questManager.GetRemainingQuestTime(itemID);
                data.TargetValue = data.ProgressValue;

                data.ProgressAction = () =>
                    {
                        return _questManager.GetRemainingQuestTime(itemID);
                    };

                // Marks the quest's lifetime as the process being accelerated.
                data.AcceleratedItem = new AcceleratedItem();
                data.AcceleratedItem.id = quest != null ? quest.Id : itemID;
                data.AcceleratedItem.objType = GameObjectType.TimeQuest;
                data.AcceleratedItem.actionType = GameActionType.Lifetime;
            }

            data.IsQuest = true;

            return data;
        }
    }
}
