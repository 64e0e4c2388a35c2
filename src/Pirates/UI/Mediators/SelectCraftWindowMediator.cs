/*
 * Drives the craft selection window. Mediate binds the view's item, link and speed-up events;
 * ShowStart fills the view from a freshly built SelectCraftEntity; the location's CraftLogic TICK
 * and COMPLETE events are followed until HideStart removes those handlers. All craft state is read
 * through CraftComponent, which looks up the first entry of CraftLogic.Collection again on each
 * access, so the entity, the handlers and the tick all see the craft that is current at that
 * moment. A speed-up click becomes an ActionFinishProcess or an AccelerationAction queued on the
 * action manager. Item and link clicks open the craft window or the thing-craft window.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Types;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using ItemsMap=Records.ItemsMap;
using ITimeForActionsRecordMap=Records.Initialization.TimeForActionsRecordMap;

namespace Pirates.UI.Mediators
{
    public class SelectCraftWindowMediator : LocalizedWindowMediator<SelectCraftWindowView>
    {
        #region Inject

        [Inject] private LocalizationManager _localizationManager;

        [Inject] private LocationManager _locationManager;

        [Inject] private LocationModel _locationModel;

        [Inject] private RequirementRecordMap _requirementRecordMap;

        [Inject] private BuffManager _buffManager;

        [Inject] private ItemsMap _itemsMap;

        [Inject] private ISpriteManager _spriteManager;

        [Inject] private ITimeForActionsRecordMap _timeForActionsRecordMap;

        [Inject] private TimeFormat _timeFormat;
        
        [Inject] private ActionManager _actionManager;

        [Inject] private CraftManager _craftManager;

        [Inject] private ActiveFightsManager _activeFightsManager;

        [Inject] private INotificationManager _notificationManager;

        #endregion

        /// <summary>
        /// The value is resolved from the current location on first use and then reused for as long
        /// as this mediator lives.
        /// </summary>
        private CraftLogic _craftLogic;

        private CraftLogic CraftLogic
        {
            get
            {
                if (_craftLogic == null)
                {
                    _craftLogic = _locationModel.Current.Get<CraftLogic>();
                }
                return _craftLogic;

            }
        }

        /// <summary>
        /// Only the first entry of the collection is used. On an empty collection, FirstOrDefault
        /// returns a default pair whose Value is null, and every caller treats that as no craft
        /// running.
        /// </summary>
        private IActionTimeComponent CraftComponent
        {
            get
            {
                KeyValuePair<int, IActionTimeComponent> component = CraftLogic.Collection.FirstOrDefault();
                if (component.Value == null)
                {
                    return null;
                }
                return component.Value;
            }
        }

        /// <summary>
        /// A null Target is logged and nothing is bound. Otherwise the three view events are wired,
        /// and Initialize hooks each slot-type tile to OnItemClick.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            if (Target == null)
            {
                MVC.Log.Exception(new System.NullReferenceException());
                return;
            }
            Target.OnItemClick += ItemClickHandler;
            Target.OnActionLink += ItemActionLinkHandler;
            Target.OnSpeedUpClick += TargetOnOnSpeedUpClick;
            Target.Initialize();
        }

        /// <summary>
        /// Removes the handlers that Mediate added, with the same logging when Target is null.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();
            if (Target == null)
            {
                MVC.Log.Exception(new System.NullReferenceException());
                return;
            }
            Target.OnItemClick -= ItemClickHandler;
            Target.OnActionLink -= ItemActionLinkHandler;
            Target.OnSpeedUpClick -= TargetOnOnSpeedUpClick;
        }

        /// <summary>
        /// Fills the whole view from Entity once and then relies on TICK to move the bar and the
        /// timer text. Because the subscription comes after SetData, the first tick overwrites the
        /// values that were just set, never the reverse.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localizationManager.Get("artif_creation");
            Target.SetData(Entity);
            CraftLogic.TICK += CraftLogicOnTick;
            CraftLogic.COMPLETE += CraftLogicOnComplete;
        }

        /// <summary>
        /// Detaches the CraftLogic handlers that ShowStart attached, so ticks stop reaching a
        /// hidden view.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            CraftLogic.TICK -= CraftLogicOnTick;
            CraftLogic.COMPLETE -= CraftLogicOnComplete;
            CraftLogic.COMPLETE -= CraftLogicOnComplete;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Builds a new snapshot on every read. craftInProgress needs both HasCraft and a
        /// component; without them, the time fields fall back to 0 and the icon to null, while
        /// EnableProgress still follows HasCraft alone.
        /// </summary>
        private SelectCraftEntity Entity
        {
            get
            {
                bool craftInProgress = CraftLogic.HasCraft && CraftComponent != null;

                BuffValue craftSpeedBuffValue = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Produce, BuffType.Speed, false);
                bool underAttack = _activeFightsManager.BaseUnderAttack;

                // Only the magnitude is shown, so a Percent of -15 is displayed as "15%".
                float percentBonusValue = craftSpeedBuffValue.Percent; 

                // With no component the id is -1. The item may then be null, and the title and
                // icon expressions below allow for that.
                int itemId = CraftComponent != null ? CraftComponent.ObjectId : -1;
                global::Records.Initialization.ItemRecord item = _itemsMap.GetItemById(itemId);
                // Progress is elapsed time out of total: a TotalTime of 600 and a RemainingTime of
                // 150 put the bar at 450 on a 0..600 range. The button is grayed only while the
                // base is under attack and the craft cannot yet complete. No button sprite is set
                // here; the tick sets it.
                SelectCraftEntity entity = new SelectCraftEntity()
                {
                    WindowDescriptionText = _localizationManager.Get("choose_type_description_text"),
                    BonusText = _localizationManager.Get("bns_craft_lvl"),
                    BonusValue = System.Math.Abs(percentBonusValue) + "%",
                    EnableProgress = CraftLogic.HasCraft,
                    ProgressTitle = _localizationManager.Get(UIText.CraftItem) + " " + _localizationManager.Get(item != null ? item.name : string.Empty),
                    ProgressText = _timeFormat.BuildFormat(craftInProgress ? CraftComponent.RemainingTime : 0f, false, true, true, true, true),
                    ProgressMin = 0f,
                    ProgressMax = craftInProgress ? CraftComponent.TotalTime : 0,
                    ProgressValue =craftInProgress ? CraftComponent.TotalTime - CraftComponent.RemainingTime : 0,
                    ProgressIcon = craftInProgress && item != null ? _spriteManager.GetSprite(item.icon) : null,
                    ActionButtonText = _localizationManager.Get("speed_up"),
                    ActionButtonGrayscale = underAttack && IsAccelerateButton(CraftComponent),
                        
                };
                return entity;
            }
        }

        /// <summary>
        /// Opens the craft window for the clicked slot type with slotId left at its default of -1.
        /// A PathWindow holding this window's Id and Data is passed with the request.
        /// </summary>
        private void ItemClickHandler(HeroSlotType type)
        {
            PathWindow window = new PathWindow()
            {
                Id = Id,
                data = Data
            };
            var windowData = new SelectCraftWindowData(type);
            _windowManager.Open(Managers.WindowId.CRAFT_WINDOW, windowData, window);
        }

        /// <summary>
        /// Opens the thing-craft window with the craft info for the running item's ObjectId, again
        /// passing this window's Id and Data as a PathWindow.
        /// </summary>
        private void ItemActionLinkHandler()
        {
            if (CraftComponent == null)
            {
                return;
            }
            PathWindow window = new PathWindow(Id, Data);
            // Does nothing when no craft component exists yet.
            var data = new ThingCraftWindowData {Data = _craftManager.GetCraftInfo(CraftComponent.ObjectId)};
            _windowManager.Open(Managers.WindowId.THING_CRAFT_WINDOW, data, window);
        }

        /// <summary>
        /// A craft that CanComplete is finished at once, even during a base attack. Otherwise,
        /// acceleration is refused with err_battle_on_base while the base is under attack, which
        /// matches the grayed button, and is queued in all other cases.
        /// </summary>
        private void TargetOnOnSpeedUpClick()
        {
            if (CraftComponent == null)
            {
                return;
            }
            ActionBase action;
            if (CraftComponent.CanComplete)
            {
                action = new ActionFinishProcess(GameObjectType.HeroItem, GameActionType.Produce, CraftComponent.ObjectId);
            }
            else
            {
                if (_activeFightsManager.BaseUnderAttack)
                {
                    _notificationManager.NotifyError("err_battle_on_base");
                    return;
                }
                // The acceleration action also receives the component itself, this window's Data,
                // and its Id cast to int.
                action = new AccelerationAction(CraftComponent.ObjectId, GameObjectType.HeroItem, GameActionType.Produce, CraftComponent, Data, (int)Id);
            }
            _actionManager.AddAction(action);
        }

        /// <summary>
        /// Refreshes only the parts that change over time: the bar value, the remaining-time text,
        /// the button label from the component's LocalizationKey, the green or orange sprite, and
        /// the grayscale flag, computed the same way as in Entity.
        /// </summary>
        private void CraftLogicOnTick(int value)
        {
            if (CraftComponent != null)
            {
                bool underAttack = _activeFightsManager.BaseUnderAttack;
                string text = _timeFormat.BuildFormat(CraftComponent.RemainingTime, false, true, true, true, true);
                Target.SetProgress(CraftComponent.TotalTime - CraftComponent.RemainingTime, text);
                Target.ActionButtonText = _localizationManager.Get(CraftComponent.LocalizationKey);
                Target.ActionButtonSprite = _spriteManager.GetSprite(GetButtonSprite(CraftComponent));
                Target.ActionButtonGrayscale = underAttack && IsAccelerateButton(CraftComponent);
            }
        }

        /// <summary>
        /// Green once the craft can be completed; orange while it still needs time or when there is
        /// no component.
        /// </summary>
        private string GetButtonSprite(IActionTimeComponent component)
        {
            if (component != null && component.CanComplete)
            {
                return "button_green";
            }

            return "button_orange";
        }

        /// <summary>
        /// Returns true for a null component too, so with no craft the grayscale rule reduces to
        /// whether the base is under attack.
        /// </summary>
        private bool IsAccelerateButton(IActionTimeComponent component)
        {
            if (component != null && component.CanComplete)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only toggles the progress container. The title, icon and bar values stay as they were
        /// until the next SetData.
        /// </summary>
        private void CraftLogicOnComplete(int value)
        {
            Target.EnableProgress = CraftLogic.HasCraft;
        }
    }
}
