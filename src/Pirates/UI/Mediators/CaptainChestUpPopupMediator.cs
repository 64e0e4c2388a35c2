/*
 * Drives the captain chest popup by building a CaptainChestUpPopupModel from the gifts manager's
 * chest data, handing it to the view and keeping it current. ShowStart builds the first model.
 * When the chest has a positive available time, ShowStart also subscribes TimerOnTick, which
 * refreshes the countdown label until the remaining time reaches zero. If the chest data has no
 * gifts yet, GetModel listens for the reward-received event, and that event rebuilds the model.
 * Claiming the reward consumes the chest data and closes the window.
 */
using Common.Data;
using Core;
using Injection;

using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.Managers;
using Records;
using Utilities;
using Utilities.ExtensionsMethods;
using Managers;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	using global::Records.Initialization;
    public sealed class CaptainChestUpPopupMediator : LocalizedWindowMediator<CaptainChestUpPopupView>
    {
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private GiftsManager _giftsManager;
        [Inject] private ITimer _timer;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private ItemManager _itemManager;

        private CaptainChestUpPopupModel _model;

        public override void Mediate(object value)
        {
            base.Mediate (value);

            // Each subscription here has a matching removal in UnMediate, so the view stops
            // calling into this mediator after it is unmediated.
            Target.BTN_GET_REWARD_CLICK += OnBtnGetRewardClicked;
            Target.BTN_CLOSE_CLICK += OnCloseButton;
            Target.ITEM_INFO += OnItemClick;

        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.BTN_GET_REWARD_CLICK -= OnBtnGetRewardClicked;
            Target.BTN_CLOSE_CLICK -= OnCloseButton;
            Target.ITEM_INFO -= OnItemClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _model = GetModel();
            Target.Model = _model;
            // The countdown runs only for a chest with a positive AvailableTime. Removing the
            // handler before adding it keeps a repeated ShowStart from stacking two tick handlers.
            if (_model != null && _model.AvailableTime > 0)
            {
                _timer.TICK -= TimerOnTick;
                _timer.TICK += TimerOnTick;
            }

        }

        public override void HideStart()
        {
            base.HideStart();

            // Stops the countdown while the popup is hidden; ShowStart subscribes it again on the
            // next show.
            _timer.TICK -= TimerOnTick;
        }

        protected override void OnIntentClose()
        {
            // Drops the reward listener that GetModel may have added, so no rebuild reaches the
            // view after the popup closes.
            if (_giftsManager!=null)
            {
                _giftsManager.RECIEVED_CAPTAIN_CHEST_REWARD -= RECIEVED_CAPTAIN_CHEST_REWARD;
            }
            base.OnIntentClose ();
        }

        /// <summary>
        /// Returns null when there is no chest data; ShowStart then starts no countdown.
        /// </summary>
        private CaptainChestUpPopupModel GetModel()
        {
            CaptainsChestData chestData = _giftsManager.GetChestData();

            if (chestData == null)
            {
                return null;
            }

            CaptainChestUpPopupModel model = new CaptainChestUpPopupModel(chestData.AvailableTime);
            // Availability comes from the manager's remaining time, not from AvailableTime. For
            // example, a remaining time of 0 gives true and 12.5 gives false.
            model.IsAvailable = _giftsManager.CaptainChestRemainingTime<=0;

            // When the gifts are already known, the spinner is hidden and one grid entry is built
            // per non-null gift. Null entries are skipped without leaving a gap.
            if (!chestData.Gifts.IsNullOrEmpty())
            {
                Target.SetActiveSpiner = false;


                foreach (ItemLevelCount itemLevelCount in chestData.Gifts)
                {
                    if (itemLevelCount!=null)
                    {
                        ItemCaptainChestRewardModel gridItemModel = new ItemCaptainChestRewardModel();
                        gridItemModel.Item = itemLevelCount;
                        // Every entry gets count text and an empty nominal name. The icon is set
                        // only when the item map resolves the id and level, so an unknown item
                        // shows without an icon.
                        gridItemModel.NominalName = string.Empty;
                        gridItemModel.ObjectsCountName = global::Utilities.TextsUtilites.GetCountableText(itemLevelCount.count);

                        ItemRecord item = _itemsMap.GetItemByIdAndLevel(itemLevelCount.id, itemLevelCount.level);
                        if (item != null)
                        {
                            gridItemModel.Icon = _spriteManager.GetSprite(item.image);
                        }

                        model.GridRewards.Add(gridItemModel);
                    }
                }
            }
            else
            {
                // No gifts yet, so the popup waits for the manager's event. The spinner shows only
                // when AvailableTime is zero or less, and IsAvailable stays false until the event
                // rebuilds the model.
                _giftsManager.RECIEVED_CAPTAIN_CHEST_REWARD += RECIEVED_CAPTAIN_CHEST_REWARD;
                Target.SetActiveSpiner = chestData.AvailableTime<=0;
                model.IsAvailable = false;
            }
            return model;
        }

        private void RECIEVED_CAPTAIN_CHEST_REWARD()
        {
            // Unsubscribes before rebuilding because GetModel subscribes again whenever the gifts
            // are still empty. The rebuilt model is marked available and reassigned so the view
            // shows the new gifts.
            _giftsManager.RECIEVED_CAPTAIN_CHEST_REWARD -= RECIEVED_CAPTAIN_CHEST_REWARD;
            _model = GetModel();
            _model.IsAvailable = true;
            Target.Model = _model;
            _model.SetChanged();
        }

        private void TimerOnTick()
        {
            // Runs on every timer tick and pushes availability and the formatted remaining time to
            // the view. For example, 65 seconds remaining keeps IsAvailable false and refreshes
            // the label.
            _model.IsAvailable = _giftsManager.CaptainChestRemainingTime <= 0;
            _model.LabelRemainingTime = _timeFormat.BuildFormat(_giftsManager.CaptainChestRemainingTime,false,true,true,true,true);
            _model.SetChanged();
            // Once the remaining time reaches zero, the model is rebuilt to pick up the current
            // gifts and forced available. The tick handler is then removed so the countdown stops.
            if (_model.IsAvailable)
            {
                _model = GetModel();
                _model.IsAvailable = true;
                Target.Model = _model;
                _model.SetChanged();
                _timer.TICK -= TimerOnTick;
            }
        }

        private void OnItemClick(ItemLevelCount item, RectTransform itemTransform)
        {
            Target.ShowInfoBubble(_itemManager.GetFormattedName(item), itemTransform);
        }
       
        private void OnBtnGetRewardClicked()
        {
            _giftsManager.UseChestData();
            Close(false);
           
        }

    }
}
