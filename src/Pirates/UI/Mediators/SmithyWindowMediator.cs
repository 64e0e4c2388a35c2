/*
 * Runs the smithy window: on show it builds four row entities and hands them to the view, then
 * follows the location's craft logic through its TICK and COMPLETE events to keep the craft row's
 * timer, button text, sprite and grayscale state current. Clicking a row opens another window
 * chosen by the row's type. The craft row's button either finishes a completable craft or queues
 * an acceleration. Mediate and UnMediate handle the view's click subscriptions, and HideStart
 * removes the craft-logic subscriptions that ShowStart adds.
 */
using Pirates.Managers;
using Pirates.UI.Entity;
using Pirates.UI.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.Utilities;
using UnityEngine;
using Utilities;
using Injection;

namespace Pirates.UI.Mediators
{
    public class SmithyWindowMediator : BaseWindowMediator<SmithyWindowView>
    {
        #region Variables

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private BuffManager _buffManager;

        [Inject]
        private Locations.LocationModel _locationModel;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private global::Records.ItemsMap _itemsMap;

        [Inject]
        private CraftManager _craftManager;

        [Inject]
        private global::Managers.ActiveFightsManager _activeFightsManager;

        [Inject]
        private INotificationManager _notificationManager;

        private CraftLogic _craftLogic;

        #endregion

        #region Properties

        /// <summary>
        /// Fetched from the current location on first read and then cached, so later reads reuse
        /// the same instance even if the location's current object changes.
        /// </summary>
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
        /// Returns the Value of the first entry in the craft logic's collection, or null when that
        /// entry has no Value; callers guard against null before reading timing fields.
        /// </summary>
        private IActionTimeComponent CraftComponent
        {
            get
            {
                var component = CraftLogic.Collection.FirstOrDefault();
                if (component.Value == null)
                {
                    return null;
                }

                return component.Value;
            }
        }

        #endregion

		#region AMediator implementations

		public override void Mediate(object value)
		{
			base.Mediate(value);
			// With no bound view there is nothing to subscribe to, so the failure is logged and
			// the method stops after the base call.
			if (Target == null)
			{
				MVC.Log.Exception(new NullReferenceException());
				return;
			}

			Target.CLOSE_BUTTON_CLICK -= CloseButtonClick;
			// Row, link-button and action-button clicks from the view are routed to the handlers
			// below, and UnMediate removes the same three.
			Target.OnItemClick += ItemClickHandler;
            Target.OnActionLinkButtonClick += ActionButtonClickHandler;
            Target.OnButtonClick += ButtonClickHandler;
        }

		public override void UnMediate()
		{
			base.UnMediate();
			if (Target == null)
			{
				MVC.Log.Exception(new NullReferenceException());
				return;
			}

			Target.CLOSE_BUTTON_CLICK -= CloseButtonClick;
			Target.OnItemClick -= ItemClickHandler;
		    Target.OnActionLinkButtonClick -= ActionButtonClickHandler;
		    Target.OnButtonClick -= ButtonClickHandler;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			if (Target == null)
			{
				MVC.Log.Exception(new NullReferenceException());
				return;
			}

		    Target.TitleLabel = _localizationManager.Get("forge");

		    // Rows are set before the craft events are subscribed, so the first TICK finds the
		    // CRAFT row already mapped by type in the view; otherwise its update would be skipped.
		    Target.SetData(GetData());

		    CraftLogic.TICK += CraftLogicOnTick;
		    CraftLogic.COMPLETE += CraftLogicOnComplete;
        }

		public override void HideStart()
		{
			base.HideStart();
			if (Target == null)
			{
				MVC.Log.Exception(new NullReferenceException());
				return;
			}
			
			Target.Dispose();
		    // Unsubscribing here undoes ShowStart, so a hidden window no longer reacts to TICK or
		    // COMPLETE.
		    CraftLogic.TICK -= CraftLogicOnTick;
		    CraftLogic.COMPLETE -= CraftLogicOnComplete;
        }

		public override void Dispose()
		{
			base.Dispose();
		}
		#endregion

		#region Getters

		private List<SmithyWindowItemEntity> GetData()
		{
		    // A craft counts as running only when the logic reports one and a component exists;
		    // otherwise the craft-row fields below fall back to zero, empty or null.
		    var hasCraft = CraftLogic.HasCraft && CraftComponent != null;
            
		    var totalTime = hasCraft ? CraftComponent.TotalTime : 0;
		    var curTime = hasCraft ? CraftComponent.TotalTime - (CraftComponent.TotalTime - CraftComponent.RemainingTime) : 0;
		    var curTimeText = hasCraft ? _timeFormat.BuildFormat(CraftComponent.RemainingTime, false, true, true, true, true) : string.Empty;

		    // With no component the item lookup uses id -1; if no item is found the icon stays
		    // null and the title's item name is localized from an empty key.
		    var item = _itemsMap.GetItemById(CraftComponent != null ? CraftComponent.ObjectId : -1);
            var icon = hasCraft && item != null ? item.icon : null;

		    var isUnderBaseAttack = _activeFightsManager.BaseUnderAttack;

			// Only the CRAFT row depends on craft state, and the other three rows are static with
			// fixed ids 1, 2 and 3 and no progress or button. The craft button is grayed only
			// while the base is under attack and the craft cannot complete yet: an attack with
			// CanComplete false gives true, and a completable craft stays active.
			var collection = new List<SmithyWindowItemEntity>
			{
			    new SmithyWindowItemEntity
			    {
			        // Carries the crafted object's id, or -1 when idle; the view sends it back on
			        // clicks, and ActionButtonClickHandler uses it to look up craft info.
			        Id = hasCraft ? CraftComponent.ObjectId : -1,
			        Type = SmithyWindowType.CRAFT,
			        Text = _localizationManager.Get(UIText.CraftIn),
			        Description = _localizationManager.Get(UIText.Craft + "_des"),
			        Image = _spriteManager.GetSprite( "forge_equipment_icon"),
			        Background = _spriteManager.GetSprite("object_back_violet"),
			        ShineColor = new Color(0.9764706f, 0.5019608f, 0.9882353f, 1),
			        ShowProgress = hasCraft,
			        ProgressIcon = hasCraft ? _spriteManager.GetSprite(icon) : null,
			        ProgressBarTitle = string.Format("{0} {1}", _localizationManager.Get(UIText.CraftItem), _localizationManager.Get(item != null ? item.name : string.Empty)),
			        ShowButton = hasCraft,
                    GrayscaleButton = isUnderBaseAttack && IsAccelerateButton(CraftComponent),
			        ButtonText = _localizationManager.Get("speed_up"),
			        ProgressMin = 0,
			        ProgressMax = totalTime,
			        ProgressValue = curTime,
			        ProgressText = curTimeText
			    },
			    new SmithyWindowItemEntity
			    {
			        Id = 1,
			        Type = SmithyWindowType.COMBINE,
			        Text = _localizationManager.Get("combine"),
			        Description = _localizationManager.Get("combine_des"),
			        Image = _spriteManager.GetSprite( "forge_rune_icon"),
			        Background = _spriteManager.GetSprite("object_back_orange"),
			        ShineColor = new Color(0.99215686f, 0.9764706f, 0.29803923f, 1),
                    ShowProgress = false,
			        ShowButton = false,
			        ButtonText = string.Empty,
			        ProgressMin = 0,
			        ProgressMax = 0,
			        ProgressValue = 0,
			        ProgressText = string.Empty
			    },
			    new SmithyWindowItemEntity
			    {
			        Id = 2,
			        Type = SmithyWindowType.ARTIFACT_INVENTORY,
			        Text = _localizationManager.Get("artif_inventory"),
			        Description = _localizationManager.Get("artif_inventory_des"),
			        Image = _spriteManager.GetSprite( "forge_equipment_stock_icon"),
			        Background = _spriteManager.GetSprite("object_back_green"),
			        ShineColor = new Color(0.98039216f, 0.9843137f, 0.28235295f, 1),
			        ShowProgress = false,
			        ShowButton = false,
			        ButtonText = string.Empty,
			        ProgressMin = 0,
			        ProgressMax = 0,
			        ProgressValue = 0,
			        ProgressText = string.Empty
			    },
			    new SmithyWindowItemEntity
			    {
			        Id = 3,
			        Type = SmithyWindowType.COMPONENT_INVENTORY,
			        Text = _localizationManager.Get("component_inventory"),
			        Description = _localizationManager.Get("component_inventory_des"),
			        Image = _spriteManager.GetSprite( "forge_rune_stock_icon"),
			        Background = _spriteManager.GetSprite("object_back_blue"),
			        ShineColor = new Color(0.44313726f, 0.972549f, 0.9843137f, 1),
			        ShowProgress = false,
			        ShowButton = false,
			        ButtonText = string.Empty,
			        ProgressMin = 0,
			        ProgressMax = 0,
			        ProgressValue = 0,
			        ProgressText = string.Empty
			    }
            };

            return collection;
		}

		#endregion

        #region Event handlers

        private void CloseButtonClick()
        {
            _windowManager.Close(WindowId.SMITHY_WINDOW, false);
        }

        /// <summary>
        /// Opens the sub-window for the clicked row's type and passes this window's Id and Data in
        /// a PathWindow; the row value is not used, and a type without a case does nothing.
        /// </summary>
        private void ItemClickHandler(int value, SmithyWindowType type)
        {
            switch (type)
            {
                case SmithyWindowType.CRAFT:
                    _windowManager.Open(WindowId.SELECT_CRAFT_WINDOW, null, new PathWindow(Id, Data));
                    break;
                case SmithyWindowType.COMBINE:
                    _windowManager.Open(WindowId.COMBINING_COMPONENTS, null, new PathWindow(Id, Data));
                    break;
                case SmithyWindowType.ARTIFACT_INVENTORY:
                    _windowManager.Open(WindowId.INVENTORY_THINGS, null, new PathWindow(Id, Data));
                    break;
                case SmithyWindowType.COMPONENT_INVENTORY:
                    _windowManager.Open(WindowId.INVENTORY_OF_COMPONENTS, null, new PathWindow(Id, Data));
                    break;
            }
        }

	    private void ActionButtonClickHandler(int value, SmithyWindowType type)
	    {
	        // The value is the row Id, which for the craft row is the crafted object's id.
	        _windowManager.Open(WindowId.THING_CRAFT_WINDOW, new ThingCraftWindowData
	        {
	            Data = _craftManager.GetCraftInfo(value)
	        }, new PathWindow(Id, Data));
	    }

	    private void ButtonClickHandler(int value, SmithyWindowType type)
	    {
	        // With nothing in progress the button has no effect.
	        if (CraftComponent == null)
	        {
	            return;
	        }

	        // Finishing a completed craft is allowed even during a base attack, which matches the
	        // green, non-grayed button set on tick.
	        if (CraftComponent.CanComplete)
	        {
	            _actionManager.AddAction(new ActionFinishProcess(GameObjectType.HeroItem, GameActionType.Produce, CraftComponent.ObjectId));
	        }
	        else
	        {
	            // Acceleration is refused while the base is under attack, the same case in which
	            // the button is shown grayed.
	            if (_activeFightsManager.BaseUnderAttack)
	            {
	                _notificationManager.NotifyError("err_battle_on_base");
                    return;
	            }

	            _actionManager.AddAction(new AccelerationAction(CraftComponent.ObjectId,
	                GameObjectType.HeroItem, GameActionType.Produce, CraftComponent, Data, (int) Id));
            }
	    }

	    private void CraftLogicOnComplete(int value)
	    {
	        // Hides the craft row's button and progress once the craft completes; the event
	        // argument is not used.
	        Target.ClearTimer(SmithyWindowType.CRAFT);
	    }

	    private void CraftLogicOnTick(int value)
	    {
	        // Each tick rewrites the timer, button text, sprite and grayscale state, so the button
	        // switches to completion styling as soon as CanComplete turns true.
	        if (CraftComponent != null)
	        {
	            var isUnderBaseAttack = _activeFightsManager.BaseUnderAttack;
	            // The bar gets elapsed time: with TotalTime 600 and RemainingTime 240 it is set to
	            // 360, while the label shows the 240 remaining.
	            Target.UpdateTimer(SmithyWindowType.CRAFT, _timeFormat.BuildFormat(CraftComponent.RemainingTime, false, true, true, true, true),
	                CraftComponent.TotalTime - CraftComponent.RemainingTime);
	            Target.ButtonText(SmithyWindowType.CRAFT, _localizationManager.Get(CraftComponent.LocalizationKey));
	            Target.ButtonSprite(SmithyWindowType.CRAFT, _spriteManager.GetSprite(GetButtonSprite(CraftComponent)));
	            Target.GrayscaleButton(SmithyWindowType.CRAFT, isUnderBaseAttack && IsAccelerateButton(CraftComponent));
            }
        }

        /// <summary>
        /// Green when the craft can be completed, orange while it still runs or when there is no
        /// component.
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
	    /// Returns true whenever finishing isn't possible, a null component included, so the button
	    /// then counts as speed-up.
	    /// </summary>
	    private bool IsAccelerateButton(IActionTimeComponent component)
	    {
	        if (component != null && component.CanComplete)
	        {
	            return false;
	        }

	        return true;
        }

        #endregion
    }
}
