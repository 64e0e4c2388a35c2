/*
 * Drives a warning window shown while a building upgrade or type change, a hero item craft or unit
 * training is already running, showing its progress and one action button. ShowStart reads
 * ParallelProcessWindowData, finds the matching remaining-time source, sets texts and the slider
 * range, computes the free-finish time and subscribes to timer ticks and VIP changes; HideEnd
 * unsubscribes and clears the button state. On each tick the mediator refreshes the timer text and
 * slider, restyles the button as help, accelerate or complete when that choice changes, and closes
 * once no time remains. A click queues a clan help request, an acceleration action or a finish
 * action, chosen by the same priority as the styling.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Managers;
using Net;
using Records.Initialization;
using Utilities;
using System.Linq;
using ItemRecord = Records.Initialization.ItemRecord;

namespace Pirates.UI.Mediators
{
    public class ParallelProcessWindowMediator : BaseWindowMediator<ParallelProcessWindowView>
    {
        //models
        [Inject] private TimerManager _timerManager;
        [Inject] private BuffManager _buffManager;
        [Inject] private DesignationsRecordMap _designationsRecordMap;
        [Inject] private TimeForActionsRecordMap _timeForActionsRecord;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private IWindowsManager _windowsManager;
        [Inject] private ActionManager _actionManager;
        [Inject] private VIPManager _vipManager;
        [Inject] private LocationModel _locationModel;
        [Inject] private BuildingRecordMap _buildingRecordMap;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private global::Records.ItemsMap _itemsMap;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private ClanHelpManager _clanHelpManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ServerRequest _serverRequest;

        //variables
        private int _actionFinishFreeTime;
        /// <summary>
        /// _mainFreeTime is set by CalculateFinishFreeTime, which first resets it to 0 and also
        /// stores the parsed action_finish_free_time designation in _actionFinishFreeTime;
        /// MainFreeTime returns this value except for crafts that have a craft component.
        /// </summary>
        private float _mainFreeTime;
        private ParallelProcessWindowData _data;
        /// <summary>
        /// Time source for building jobs and unit training, looked up in ShowStart; it stays null
        /// for crafts and when the building job is not found.
        /// </summary>
        private Locations.Components.IRemainingTime _remainingTimeComponent;
        /// <summary>
        /// Mode last applied to the button; each tick compares against it so the button is restyled
        /// only on a change, and HideEnd clears it so the first tick of the next showing always
        /// applies a mode.
        /// </summary>
        private string _state;
        /// <summary>
        /// Language used at the last localization; it is kept between showings, so Localize runs
        /// again only after the language changes.
        /// </summary>
        private string _currentLanguage;
        /// <summary>
        /// Set by Help so NeedHelp turns false for the rest of this showing, even before the clan
        /// help manager has the request recorded; ShowStart clears it.
        /// </summary>
        private bool _setClanHelp;

        /// <summary>
        /// State tags stored in _state and compared only with each other; they are never displayed.
        /// </summary>
        private string ACCELERATE = "accelerate";
        private string COMPLETE = "complete";
        private string HELP = "help";

        //properties
        private CraftLogic _craftLogic;

        /// <summary>
        /// Craft logic of the location that is current at first access, cached in _craftLogic and
        /// reused on every later access.
        /// </summary>
        private CraftLogic CraftLogic
        {
            get
            {
                if(_craftLogic == null)
                {
                    _craftLogic = _locationModel.Current.Get<CraftLogic>();
                }
                return _craftLogic;
            }
        }
        /// <summary>
        /// Only the first entry of the craft collection is used; FirstOrDefault on an empty
        /// collection yields a default pair whose Value is null, so null is returned then.
        /// </summary>
        private IActionTimeComponent CraftComponent
        {
            get
            {
                var temp = CraftLogic.Collection.FirstOrDefault();
                if (temp.Value == null)
                    return null;
                return temp.Value;
            }
        }


        /// <summary>
        /// Re-reads Data into _data on every access, so _data follows the current window data;
        /// Undefined when Data is not a ParallelProcessWindowData.
        /// </summary>
        private GameObjectType GameObjectType
        {
            get
            {
                _data = Data as ParallelProcessWindowData;
                if (_data == null)
                    return GameObjectType.Undefined;
                return _data.ObjectType;
            }
        }

        /// <summary>
        /// True for buildings and for Undefined, false for crafts and units; it selects the
        /// CanComplete check in Completed and gates CalculateFinishFreeTime in ShowStart.
        /// </summary>
        private bool NeedCalculateFinish
        {
            get { return GameObjectType != GameObjectType.HeroItem && GameObjectType != GameObjectType.Unit; }
        }

        /// <summary>
        /// For buildings with a found job, the job's own CanComplete decides; crafts and units
        /// count as done once RemainingTime reaches 0 or below.
        /// </summary>
        private bool Completed
        {
            get
            {
                if(NeedCalculateFinish && _remainingTimeComponent != null)
                {
                    // A building window opened without finding its job falls back to remaining
                    // time, because _remainingTimeComponent is still null then.
                    return _remainingTimeComponent.CanComplete;
                }
                return RemainingTime <= 0;
            }
        }


        /// <summary>
        /// Help mode applies only to an unfinished building job of a player who is in a clan, when
        /// help for this object id was neither requested earlier through the clan help manager nor
        /// during this showing.
        /// </summary>
        private bool NeedHelp
        {
            get
            {
                return !Completed && _data.ObjectType == GameObjectType.Building &&
                       _playerProfile.PlayerInfo.HasClan && !_clanHelpManager.RequestedHelpBuilding(_data.ObjectId)
                && !_setClanHelp;
            }
        }

        /// <summary>
        /// Starts at -1 and keeps that value when the type's time source is missing, so Completed
        /// is true and the next tick closes the window; crafts read the craft component, while
        /// buildings and units read the component found in ShowStart.
        /// </summary>
        private float RemainingTime
        {
            get
            {
                float result = -1;

                if(GameObjectType == GameObjectType.Building)
                {
                    if(_remainingTimeComponent != null)
                    {
                        result = _remainingTimeComponent.RemainingTime;
                    }
                }
                else if(GameObjectType == GameObjectType.HeroItem)
                {
                    if(CraftComponent != null)
                    {
                        result  = CraftComponent.RemainingTime;
                    }
                }
                else if(GameObjectType == GameObjectType.Unit)
                {
                    if(_remainingTimeComponent != null)
                    {
                        result = _remainingTimeComponent.RemainingTime;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Crafts with a craft component report that component's FinishTime; every other case
        /// returns the value cached by CalculateFinishFreeTime.
        /// </summary>
        private float MainFreeTime
        {
            get
            {
                if(GameObjectType == GameObjectType.HeroItem && CraftComponent != null)
                {
                    return CraftComponent.FinishTime;
                }
                return _mainFreeTime;
            }
        }

        //methods
        public override void Mediate(object value)
        {
            // Target.Initialize adds the button listener on each Mediate; both view events
            // subscribed here are removed again in UnMediate.
            base.Mediate(value);

            if (Target != null)
            {
                Target.Initialize();
                Target.BUTTON_CLICK += OnButtonClick;
                Target.CLOSE_CLICK += OnCloseClick;
            }
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.BUTTON_CLICK -= OnButtonClick;
            Target.CLOSE_CLICK -= OnCloseClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // Per-showing state is reset so the clan help flag and time source of a previously
            // shown object do not carry over to this one.
            _data = Data as ParallelProcessWindowData;
            _setClanHelp = false;
            _remainingTimeComponent = null;

            var location = _locationModel.Current;

            // Building windows look up the running job in the logic that matches the action type;
            // an action type other than ChangeLevel or ChangeType leaves the time source null.
            if (_data.ObjectType == GameObjectType.Building)
            {
                BuildingRecord building = _buildingRecordMap.GetBuildingRecord(_data.Id);

                Target.SetMainText(_localizationManager.Get("err_bldng_upgrade_parallel_2"));

                if (_data.ActionType == GameActionType.ChangeLevel)
                {
                    var upgradeLogic = location.Logics.Get<LocationUpgradeLogic>();

                    // Without a job for this object the method returns here, before the slider
                    // range, free-finish time, tick and VIP callbacks and localization are set up,
                    // so the window keeps only its static texts.
                    if (!upgradeLogic.Contains(_data.ObjectId))
                        return;

                    var component = upgradeLogic.GetById(_data.ObjectId);

                    _remainingTimeComponent = component;

                    // Level 0 means the building is being constructed; otherwise the title names
                    // the next level, for example Level 2 gives a title ending in level 3.
                    if(component.Level > 0)
                    {
                        Target.SetSliderTitle(_localizationManager.Get("updrading_bldng") + " " +
                                              _localizationManager.Get(building.name) + " " + _localizationManager.Get(UIText.To_Lvl) + " " + (component.Level + 1));
                    }
                    else
                    {
                        Target.SetSliderTitle(_localizationManager.Get("buliding_bldng") + " " + _localizationManager.Get(building.name));
                    }

                }
                if (_data.ActionType == GameActionType.ChangeType)
                {
                    var upgradeLogic = location.Logics.Get<LocationChangeBuildingTypeLogic>();

                    if (!upgradeLogic.Contains(_data.ObjectId))
                        return;

                    var component = upgradeLogic.GetChangeTypeComponent(_data.ObjectId);

                    _remainingTimeComponent = component;

                    Target.SetSliderTitle(_localizationManager.Get("ch_type_bldng") + " " + _localizationManager.Get(building.name));
                }
            }
            else if (_data.ObjectType == GameObjectType.HeroItem)
            {
                ItemRecord item = _itemsMap.GetItemById(_data.ObjectId);

                Target.SetMainText(_localizationManager.Get("err_craft_parallel"));
                Target.SetSliderTitle(_localizationManager.Get("craft_process") + " " + _localizationManager.Get(item.name));
            }
            else if(_data.ObjectType == GameObjectType.Unit)
            {
                // The unit record comes from Id and its level record from Level, for the name; the
                // training logic itself serves as the time source.
                UnitRecord unitRecord = _unitRecordMap.GetById(_data.Id);
                UnitLevelRecord levelRecord = unitRecord.GetLevelInfo(_data.Level);
                _remainingTimeComponent = location.Logics.Get<Locations.Logics.Train.LocationUnitTrainLogic>();

                Target.SetMainText(_localizationManager.Get(UIText.CraftItem) + " " + _localizationManager.Get(levelRecord.name) + " x" + _data.Count);
                Target.SetSliderTitle(_localizationManager.Get("unit_create_err"));
            }

            // The slider runs from -TotalTime up to 0, and OnTick sets it to -RemainingTime so it
            // fills as time passes: with TotalTime 600 and 150 left, the value -150 sits at 75 %
            // of the range. Crafts skip this step.
            if(_remainingTimeComponent != null)
            {
                Target.SetBaseSliderValues(0, -_remainingTimeComponent.TotalTime);
            }

            // Only buildings and Undefined recompute here; crafts and units keep whatever
            // _mainFreeTime already holds.
            if(NeedCalculateFinish)
            {
                CalculateFinishFreeTime();
            }

            // Matched by RemoveCallbaks, called in HideEnd and also in OnTick when the process
            // runs out.
            AddCallbaks();

            // Only the title is language-dependent, so it is refreshed only when the language
            // differs from the one used at the last showing.
            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        public override void HideEnd()
        {
            base.HideEnd();

            RemoveCallbaks();

            _state = string.Empty;
        }

        //private methods
        private void AddCallbaks()
        {
            // Recomputes the free-finish time on every VIP change while the window is shown.
            _vipManager.CHANGE += CalculateFinishFreeTime;

            _timerManager.TICK += OnTick;
        }

        private void RemoveCallbaks()
        {
            _vipManager.CHANGE -= CalculateFinishFreeTime;

            _timerManager.TICK -= OnTick;
        }

        /// <summary>
        /// Looks up the duration of the action at the next level (Level + 1) for this object and
        /// action type. It applies the speed buff and then the time-decrease buff, and stores the
        /// designation's free-finish value plus the original duration minus the speed buff applied
        /// once more to that result. int.Parse throws on a non-numeric designation value, which
        /// leaves _mainFreeTime at the 0 set first.
        /// </summary>
        private void CalculateFinishFreeTime()
        {
            _mainFreeTime = 0;

            var timeForAction = _timeForActionsRecord.GetTimeForAction(_data.Id, _data.Level + 1,_data.ObjectType,_data.ActionType);

            BuffValue speedBoost = _buffManager.GetBuffValue(_data.ObjectType, _data.ActionType, BuffType.Speed, _data.Id, false);
            BuffValue timeDecrease = _buffManager.GetBuffValue(_data.ObjectType, _data.ActionType, BuffType.Time, _data.Id, false);

            DesignationsRecord designationsRecord = _designationsRecordMap.GetDesignationById("action_finish_free_time");
            _actionFinishFreeTime = int.Parse(designationsRecord.value);

            var remainingTime = timeForAction.time;
            remainingTime = speedBoost.CalculateTime(remainingTime);
            remainingTime = timeDecrease.CalculateToInt(remainingTime);

            _mainFreeTime = _actionFinishFreeTime + (timeForAction.time - speedBoost.CalculateTime(remainingTime));
        }

        /// <summary>
        /// Same priority as OnTick uses for styling: help first, then complete, else accelerate, so
        /// the click does what the button shows after the last tick.
        /// </summary>
        private void OnButtonClick()
        {
            if (NeedHelp)
            {
                Help();
            }
            else
            {
                if (Completed)
                {
                    Complete();
                }
                else
                {
                    Accelerate();
                }
            }
        }

        private void OnCloseClick()
        {
            Close(false);
        }

        /// <summary>
        /// Each branch hands the acceleration action the time source of its type. With WindowData
        /// set, the window data and its id are passed along, and units use object id 0; without it,
        /// no window data and id -1 are passed. The window closes whichever branch runs.
        /// </summary>
        private void Accelerate()
        {
            if(GameObjectType == GameObjectType.Building && _data.WindowData != null)
            {
                _actionManager.AddAction(new AccelerationAction(_data.ObjectId, _data.ObjectType, _data.ActionType, _remainingTimeComponent, _data.WindowData,(int)_data.WindowId));
            }
            else if(GameObjectType == GameObjectType.HeroItem && _data.WindowData != null)
            {
                _actionManager.AddAction(new AccelerationAction(_data.ObjectId, _data.ObjectType, _data.ActionType, CraftComponent, _data.WindowData, (int)_data.WindowId));
            }
            else if(GameObjectType == GameObjectType.Unit && _data.WindowData != null)
            {
                _actionManager.AddAction(new AccelerationAction(0, _data.ObjectType, _data.ActionType, _remainingTimeComponent, _data.WindowData, (int)_data.WindowId));
            }

            //ACCELERATE THE REMAINING TIME
            else if(GameObjectType == GameObjectType.HeroItem)
            {
                _actionManager.AddAction(new AccelerationAction(_data.ObjectId, _data.ObjectType, _data.ActionType, CraftComponent, null, -1));
            }
            else
            {
                _actionManager.AddAction(new AccelerationAction(_data.ObjectId, _data.ObjectType, _data.ActionType, _remainingTimeComponent, null, -1));
            }
            Close(false);
        }

        /// <summary>
        /// Reached from OnButtonClick only when no help is needed and Completed is true; it queues
        /// the finish action and closes.
        /// </summary>
        private void Complete()
        {
            _actionManager.AddAction(new ActionFinishProcess(_data.ObjectType, _data.ActionType, _data.ObjectId));
            Close(false);
        }

        /// <summary>
        /// The flag is set first so NeedHelp is false from here on, and the request is sent with
        /// ChangeLevel as the action type. The button is restyled at once; the next tick still
        /// finds _state on help and applies the accelerate or complete mode again.
        /// </summary>
        private void Help()
        {
            _setClanHelp = true;

            if(_data.ObjectType == GameObjectType.Building)
            {
                _serverRequest.clanCallForHelp(_data.ObjectId, GameObjectType.Building, GameActionType.ChangeLevel);
            }

            SetAccelerateMod();
        }

        /// <summary>
        /// Runs on each TimerManager tick while subscribed, reading RemainingTime and Completed
        /// fresh each time.
        /// </summary>
        private void OnTick()
        {
            Target.UpdateTimerValue(_timeFormat.BuildFormat(RemainingTime, false, true, true, true, true));

            // Help overrides both other modes, matching the order in OnButtonClick.
            var state = Completed ? COMPLETE : ACCELERATE;
            if (NeedHelp)
            {
                state = HELP;
            }

            if (state != _state)
            {
                _state = state;

                if (_state == COMPLETE)
                {
                    SetCompleteMod();
                }
                else if (_state == ACCELERATE)
                {
                    SetAccelerateMod();
                }
                else if(_state == HELP)
                {
                    SetHelpMod();
                }

            }

            // Uses RemainingTime, which reads the craft component for crafts.
            Target.SetSliderValue(-RemainingTime);

            // Closes and unsubscribes once no time remains, which includes the -1 reported when no
            // time source was found; a building job that reports CanComplete earlier stays open in
            // complete mode until then.
            if (RemainingTime <= 0)
            {
                Close(false);
                RemoveCallbaks();
            }
        }

        /// <summary>
        /// Also applied directly by Help, without waiting for a tick.
        /// </summary>
        private void SetAccelerateMod()
        {
            Target.SetButtonText(_localizationManager.Get("speed_up"));
            Target.SetButtonSprite(_spriteManager.GetSprite("button_orange"));
        }

        private void SetCompleteMod()
        {
            Target.SetButtonText(_localizationManager.Get("free"));
            Target.SetButtonSprite(_spriteManager.GetSprite("button_green"));
        }

        private void SetHelpMod()
        {
            Target.SetButtonText(_localizationManager.Get(UIText.Help));
            Target.SetButtonSprite(_spriteManager.GetSprite("button_blue"));
        }

        /// <summary>
        /// The other texts are set in ShowStart on every showing, so only the title needs this
        /// language check.
        /// </summary>
        private void Localize()
        {
            Target.TitleLabel = _localizationManager.Get("warning");
        }
    }
}
