/*
 * Drives one quest tab. It binds a tab view to quest, item, VIP and timer services, fills quest
 * rows with sorted and labeled rewards, and turns row clicks into quest-manager calls or queued
 * actions. Mediate wires the view and VIP events, and Unmediate removes them. ShowView and
 * HideView add and remove the per-tick handler, which refreshes row countdowns and the tab's
 * refresh timer. When no quests remain, the tab shows an empty-tab entity built from localized
 * text, VIP and clan status, and the owned or buyable reset item. Subclasses change only
 * QuestType, which selects the reset item variant as QuestType + 1.
 */
namespace Pirates.UI.Mediators
{
	using System;
	using System.Collections.Generic;
	using Injection;
    using MVC.Initializations;
    using Pirates.Managers;
    using Pirates.Managers.Actions;
    using Pirates.Records;
    using Pirates.UI.Components;
    using Pirates.UI.Entity;
    using Pirates.UI.Views;
    using Pirates.UI.WindowsData;
    using Pirates.Utilities;
    using UnityEngine;

    using global::Utilities;
    using global::Managers;
    using global::Records;
    using Common.Data;
    using System.Linq;
    using global::Records.Initialization;
    using global::Utilities.ExtensionsMethods;
    using Pirates.UI.Windows;
    using Pirates.Types;
    using global::Types;

    /// <summary>
    /// Used as-is for the tab whose QuestType is 1; the subclasses below override only QuestType.
    /// </summary>
    public class QuestTabBaseMediator
	{
		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private ITimer _timer;

		[Inject]
		private global::Net.ServerRequest _serverRequest;

		[Inject]
		private QuestManager _questManager;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private ThingsManager _thingsManager;

		[Inject]
		private TimeFormat _timeFormat;

		[Inject]
		private QuestsMap _questsMap;

		[Inject]
		private ItemsMap _itemsMap;

		[Inject]
		private ActionManager _actionManager;

		[Inject]
		private VIPManager _vipManager;

		[Inject]
		private ColorLevelItemConfigurator _colorLevelItemConfigurator;

		[Inject]
		private PlayerInfo _playerInfo;

		[Inject]
		private RequirementRecordMap _requirementRecordMap;

		/// <summary>
		/// Single empty-tab entity shared by every read of TabEmptyViewEntity; it is created on the
		/// first read and refreshed on each one.
		/// </summary>
		private TabEmptyViewEntity _tabEmptyData;

		/// <summary>
		/// Handed to each quest row and read for the experience reward label; when it is null,
		/// experience and some point rewards keep their existing Name.
		/// </summary>
		public QuestWindowEntity WindowEntity { get; set; }

		public QuestTabBaseView View { get; set; }

        /// <summary>
        /// The reset item lookup and the refresh popup both use QuestType + 1, so this tab passes
        /// 2, while the usual and VIP tabs pass 1 and 3.
        /// </summary>
        public virtual int QuestType
        {
            get
            {
                return 1;
            }
        }

		/// <summary>
		/// Counts the rows still shown, 0 when the collection is null or empty; reaching 0 after a
		/// reward pickup brings back the empty-tab display.
		/// </summary>
		private int UncompleateQuestQuantity
		{
			get
			{
                return this.View.Collection.IsNullOrEmpty() ? 0 : this.View.Collection.Count();
			}
		}

		/// <summary>
		/// Stores the view and subscribes to its clicks and to VIP start and finish; a missing view
		/// or VIP manager skips that group. Unmediate removes exactly these handlers.
		/// </summary>
		public void Mediate(QuestTabBaseView view)
		{
			this.View = view;
			if (this.View)
			{
				this.View.OnRefreshButtonClick += this.OnRefreshButtonClickHandler;
				this.View.OnActivateClick += this.OnActivateClickHandler;
				this.View.OnApplyItem += this.OnApplyItem;
				this.View.OnBuyApplyItem += this.OnBuyApplyItem;
			}

			if (this._vipManager)
			{
				this._vipManager.ACTIVATE += this.ACTIVATE;
				this._vipManager.FINISH += this.DEACTIVATE;
			}
		}

		public void Unmediate()
		{
			if (this.View)
			{
				this.View.OnRefreshButtonClick -= this.OnRefreshButtonClickHandler;
				this.View.OnActivateClick -= this.OnActivateClickHandler;
				this.View.OnApplyItem -= this.OnApplyItem;
				this.View.OnBuyApplyItem -= this.OnBuyApplyItem;
			}

			if (this._vipManager)
			{
				this._vipManager.ACTIVATE -= this.ACTIVATE;
				this._vipManager.FINISH -= this.DEACTIVATE;
			}
		}

		/// <summary>
		/// Needs View already set; pushes the empty-tab data (null without a VIP manager) and
		/// starts per-tick updates, which run until HideView.
		/// </summary>
		public void ShowView()
		{
			this.View.SetEmptyTabViewData(this.TabEmptyViewEntity);
			this.View.gameObject.SetActive(true);
			this._timer.TICK += this.OnTick;
		}

		public void HideView()
		{
			this.View.HideEmptyLabelList();
			this.View.gameObject.SetActive(false);
			this._timer.TICK -= this.OnTick;
		}

		/// <summary>
		/// Creates and configures one quest row, then builds its full reward list and a short
		/// main-reward list; returns early when the data, the view or the created row is missing.
		/// </summary>
		public void AddQuestItem(QuestItemData questData)
		{
            if (questData == null || this.View == null)
            {
                return;
            }

			QuestItemRender itemView = this.View.AddQuestItem(questData);
			if (itemView == null)
			{
                return;
			}

			itemView.Initialize();
			itemView.WindowEntity = this.WindowEntity;
			itemView.SetData(questData);
			itemView.SetQuestIcon(_spriteManager.GetSprite(questData.QuestIcon));
			var info = _colorLevelItemConfigurator.GetInfo(questData.Level);
			if (info != null)
			{
				itemView.SetGlowColor(info.color);
			}
			
			// Picks perform, speed-up or pick-up mode from the remaining time.
			this.SetValidationInfo(itemView, questData);

			itemView.PERFORM_CLICK += this.OnPerformClick;
			itemView.PICK_UP_REWARD_CLICK += this.OnPickRewardClick;
			itemView.SPEED_UP_CLICK += this.OnSpeedUpClick;

            // Collects the experience and resource rewards shown as the row's main rewards.
            var newRewards = new List<QuestReward>(3);

            // Sorts questData.Rewards in place. Rows therefore list experience, loyalty points,
            // clan points, resources by id, materials, then the rest, and the main list keeps the
            // same order.
            Array.Sort(questData.Rewards, this.ResourceComparer);
			foreach (QuestReward reward in questData.Rewards)
			{
                if (!reward || this._itemsMap == null)
                {
                    continue;
                }

				var itemRecord = this._itemsMap.GetItemByIdAndLevel(reward.id, reward.level);
				if (itemRecord == null)
				{
                    continue;
				}

                // Each branch sets the label and the count text; only the experience and resource
                // branches feed the main list.
                if (itemRecord.actionType == ItemActionType.HeroExp)
                {
                    if (this.WindowEntity)
                    {
                        reward.Name = this.WindowEntity.HeroExp;
                    }
                    reward.FormatedCount = PriceFormat.FormatWhite(reward.count);
                    // Admits a reward while three or fewer are held, so the main list can reach
                    // four entries.
                    if (newRewards.Count <= 3)
                    {
                        newRewards.Add(reward);
                    }
                }
                else if (itemRecord.actionType == ItemActionType.ChangeUserIcon)
                {
                    if (this.WindowEntity)
                    {
                        reward.Name = this._localizationManager.Get("vailor_points");
                    }
                    // For this kind the displayed count comes from the item record's param rather
                    // than the reward count.
                    reward.FormatedCount = PriceFormat.FormatWhite(itemRecord.param);
                }
                else if (itemRecord.actionType == ItemActionType.ChangeBaseName)
                {
                    if (this.WindowEntity)
                    {
                        reward.Name = this._localizationManager.Get("loyality_points");
                    }
                    reward.FormatedCount = PriceFormat.FormatWhite(itemRecord.param);
                }
                else if (itemRecord.type == ItemTypes.Resource)
                {
                    // Resources are labeled by their localized name alone, with no level text.
                    reward.Name = this._localizationManager.Get(itemRecord.name);
                    reward.FormatedCount = PriceFormat.FormatWhite(reward.count);
                    if (newRewards.Count <= 3)
                    {
                        newRewards.Add(reward);
                    }
                }
                else if (itemRecord.type == ItemTypes.ClanPoints || itemRecord.type == ItemTypes.LoyaltyPoints)
                {
                    reward.Name = this._localizationManager.Get(itemRecord.name);

                    reward.FormatedCount = PriceFormat.FormatWhite(reward.count);
                }
                else
                {
                    // Other items get the localized name followed by the colored level; without
                    // the configurator the name is left unchanged.
                    if (this._colorLevelItemConfigurator != null)
                    {
                        reward.Name = string.Format("{0} {1}", this._localizationManager.Get(itemRecord.name), this._colorLevelItemConfigurator.GetColoredLevel(reward.level));
                    }

                    reward.FormatedCount = PriceFormat.FormatWhite(reward.count);
                }

				// Every reward with a known item record lands in the row's full list, whichever
				// branch ran.
				itemView.AddReward(reward, _spriteManager.GetSprite(itemRecord.icon));
			}

			// Gives each main reward its icon, looked up again from the item map.
			foreach (var qreward in newRewards)
			{
                if (qreward == null)
                {
                    continue;
                }

				var itemRecord = _itemsMap.GetItemByIdAndLevel(qreward.id, qreward.level);
				if (itemRecord == null)
				{
                    continue;
				}
				qreward.Icon = _spriteManager.GetSprite(itemRecord.icon);
			}

			// Removes leftover reward entries before placing the main rewards and restoring
			// visibility from the data.
			itemView.CleanAllUseLessRewards();
            itemView.AddMainReward(newRewards.ToArray());

            itemView.SetActiveRewards(questData.IsRewardsVisible);
        }

        /// <summary>
        /// Maps an item to its reward group: experience 0, loyalty points 1, clan points 2,
        /// resources 3, materials 4, anything else or a missing record 5. The action type is
        /// checked first, so an experience item gets 0 whatever its type.
        /// </summary>
        private int GetSortIndex(ItemRecord record1)
        {
            if (record1 == null)
            {
                return 5;
            }

            switch (record1.actionType)
            {
                case ItemActionType.HeroExp:
                    return 0;
            }

            switch (record1.type)
            {
                case ItemTypes.LoyaltyPoints:
                    return 1;
                case ItemTypes.ClanPoints:
                    return 2;
                case ItemTypes.Resource:
                    return 3;
                case ItemTypes.Material:
                    return 4;
            }

            return 5;
        }

        /// <summary>
        /// Resources within one group are ordered by id so the order is stable; other groups keep
        /// no tie-break. A reward missing from the items map sorts with anything else.
        /// </summary>
        private int ResourceComparer(QuestReward x1, QuestReward x2)
        {
            // Both records are looked up on every comparison. Example: experience (0) against a
            // resource (3) gives a negative result, so experience sorts first; resources with ids
            // 12 and 5 tie at 3 and fall back to ids, putting 5 first.
            var item1 = this._itemsMap.GetItemByIdAndLevel(x1.id, x1.level);
            var item2 = this._itemsMap.GetItemByIdAndLevel(x2.id, x2.level);

            var r = GetSortIndex(item1).CompareTo(GetSortIndex(item2));
            if (r == 0 && item1 != null && item1.type == ItemTypes.Resource)
            {
                return x1.id.CompareTo(x2.id);
            }

            return r;
        }

        /// <summary>
        /// Buy-then-use for a single unit: opens the gem store priced by GetPrice. On confirm it
        /// queues the purchase and then calls OnApplyItem with the same id and level; cancelling
        /// does nothing.
        /// </summary>
        private void OnBuyApplyItem(IdLevel obj)
        {
            var item = new ItemLevelCount
            {
                id = obj.id,
                level = obj.level,
                count = 1,
            };
            // The record built here carries only id and level, which are the only fields GetPrice
            // reads.
            this._actionManager.AddAction(new ActionShowGemStore(item, this.GetPrice(new ItemRecord { id = item.id, level = item.level }), () =>
            {
                this._actionManager.AddAction(new ActionBuyItem(item.id, item.level, 40));
                this.OnApplyItem(obj);
            }, () =>
            {
            }));
        }

        private void OnApplyItem(IdLevel obj)
        {
            if (this._thingsManager)
            {
                this._thingsManager.UseItem(new Item
                {
                    ID = obj.id,
                    Level = obj.level,
                });
            }
        }

        /// <summary>
        /// Both this handler and DEACTIVATE re-read IsActive, so the view shows the manager's
        /// current state whichever event fired.
        /// </summary>
        protected void ACTIVATE()
		{
            if (this.View && this._vipManager)
			{
				this.View.VipActivate(this._vipManager.IsActive);
			}
		}

		private void DEACTIVATE()
		{
            if (this.View && this._vipManager)
			{
				this.View.VipActivate(this._vipManager.IsActive);
			}
		}

		/// <summary>
		/// Clan status opens the clan search tab with a return path to the quest window; any other
		/// status opens the VIP window.
		/// </summary>
		private void OnActivateClickHandler(StatusType type)
		{
			if (type == StatusType.Clan)
			{
				this._actionManager.AddAction(
					new ActionOpenClanWindow(
						ClanCreateTabId.SEARCH,
						new PathWindow { Id = WindowId.QUEST }));
			}
			else
			{
				if (this._actionManager != null)
				{
					this._actionManager.AddAction(new ActionOpenVipWindow());
				}
			}
		}

		/// <summary>
		/// Opens the buy popup for the quest reset item. AdditionParam is QuestType + 1, the value
		/// GetItem also uses, so the popup and the empty tab refer to the same item variant.
		/// </summary>
		private void OnRefreshButtonClickHandler()
		{
            var popupData = new BuyPopupEntity
            {
                TargetAction = ItemActionType.ResetTimeQuests,
                TitleText = this._localizationManager.Get("quest_refresh_up"),
                CountTitleText = this._localizationManager.Get(UIText.Available),
                BuyButtonText = this._localizationManager.Get(UIText.BuyAndUse),
                ApplyButtonText = this._localizationManager.Get(UIText.Apply),
                ShowNotAvaible = true,
                ShowChange = true,
                NotAvaibleText = this._localizationManager.Get("not_available"),
                ChangeText = this._localizationManager.Get("change"),
                OnComplete = null,
                AdditionParam = this.QuestType + 1,
            };

            if (this._windowsManager != null)
			{
				this._windowsManager.Open(WindowId.BUY_POPUP, popupData);
			}
		}

		/// <summary>
		/// Positive time means running (speed-up), -1 means not started (perform) and 0 means
		/// finished (pick up); other negative values leave the row's mode unchanged.
		/// </summary>
		private void SetValidationInfo(QuestItemRender itemView, QuestItemData questData)
		{
			if (questData.RemainingTime > 0)
			{
				itemView.SpeedUpMode();
				return;
			}
            if (questData.RemainingTime == -1)
			{
				itemView.SetPerformMode();
				return;
			}

			if (questData.RemainingTime == 0)
			{
				itemView.SetPickUpMode();
			}
		}

		private void OnPerformClick(int objectID)
		{
			if (this._questManager != null)
			{
				this._questManager.StartQuest(objectID);
			}
		}

		/// <summary>
		/// Disposes and pools the row and drops it from the collection before requesting the
		/// reward, then shows the empty-tab data once no rows remain.
		/// </summary>
		private void OnPickRewardClick(int objectId)
		{
			if (this.View != null)
			{
				if (this.View.Collection != null && !this.View.Collection.IsNullOrEmpty())
				{
					QuestItemRender item = null;
					this.View.Collection.TryGetValue(objectId, out item);

					if (item)
					{
						item.Dispose();
                        item.PutInPool();
                        this.View.Collection.Remove(objectId);
					}
				}
			}

			if (this._questManager != null)
			{
				this._questManager.GetReward(objectId);
			}

			if (this.UncompleateQuestQuantity == 0)
			{
				this.View.SetEmptyTabViewData(this.TabEmptyViewEntity);
			}
		}

		private void OnSpeedUpClick(int objectId)
		{
			if (this._actionManager == null)
			{
				return;
			}
			this._actionManager.AddAction(new AccelerationAction(
					objectId,
					GameObjectType.TimeQuest,
					this._questManager));
		}

		/// <summary>
		/// Runs on each timer tick while the tab is shown. Rows with time left take the manager's
		/// current value, and a negative value skips the row.
		/// </summary>
		private void OnTick()
		{
			foreach (QuestItemRender item in this.View.Collection.Values)
			{
                if (item == null || item.Data == null)
                {
                    continue;
                }

                if (item.Data.RemainingTime > 0)
				{
					float remainingTime = this._questManager.GetRemainingQuestTime(item.Data.Id);

					if (remainingTime < 0)
					{
                        continue;
					}

					// The first row that reaches zero is reported to the manager and the loop
					// stops, so later rows wait for the next tick; the tab timer below still
					// updates.
					if (remainingTime == 0 && this._questManager != null)
					{
						this._questManager.QuestTimeEnd(item.Data.Id);
                        break;
					}

					if (this._timeFormat != null)
					{
						item.UpdateProgress(remainingTime, this._timeFormat.BuildFormat(remainingTime, false, true, true, true, true));
					}
				}
			}

			// The tab timer shows the time until quests refresh, truncated to an integer: 59.8
			// becomes 59.
			if (this._questManager && this._timeFormat != null && this.View)
			{
				this.View.UpdateTimer(
					this._timeFormat.BuildFormat(
						(int)this._questManager.UpdateQuestsRemainingTime,
						false,
						true,
						true,
						true,
						true));
			}
		}

		/// <summary>
		/// Finds the reset item for a quest type by summing the owned stacks and reporting the
		/// first owned entry with that total; stacks of 2 and 3 give the first entry with count 5.
		/// If the total is 0, the first shop entry is returned with count 0, and null comes back
		/// when neither list has entries.
		/// </summary>
		private ItemLevelCount GetItem(int questType)
		{
			if (this._thingsManager == null)
			{
				return null;
			}

			List<ItemLevelCount> userItems = this._thingsManager.GetUserItemsByActionType(ItemActionType.ResetTimeQuests, questType);
			List<ItemLevelCount> shopItems = this._thingsManager.GetShopItemsByActionType(ItemActionType.ResetTimeQuests, questType);

			int count = 0;
			ItemLevelCount result = null;
			if (userItems != null && userItems.Count > 0)
			{

				IEnumerable<int> enumerable = from i in userItems where i != null select i.count;
				if (enumerable != null)
				{
					count = enumerable.ToArray().Sum();
				}
				result = userItems.FirstOrDefault();
				// Writes the total into the first owned entry itself.
				result.count = count;
			}

			if (count == 0 && shopItems != null && shopItems.Count > 0)
			{
				var item = shopItems.FirstOrDefault();
				result = new ItemLevelCount(item.id, item.level, 0);
			}

			return result;
		}

		/// <summary>
		/// Returns the value of the first buy requirement for the item's id and level, or 0 when
		/// the record, the map or the requirement is missing.
		/// </summary>
		private int GetPrice(ItemRecord record)
		{
			if (record == null || this._requirementRecordMap == null)
			{
				return 0;
			}

			RequirementActorRecord req = this._requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id, record.level);

			if (req != null && req.GetFirst() != null)
			{
				return req.GetFirst().value;
			}

			return 0;
		}

		/// <summary>
		/// Rebuilt on every read: null without a VIP manager, otherwise the cached instance with
		/// fresh texts, VIP and clan flags and reset item details.
		/// </summary>
		protected virtual TabEmptyViewEntity TabEmptyViewEntity
		{
			get
			{
				if (this._vipManager == null)
				{
					return null;
				}

				if (this._tabEmptyData == null)
				{
					this._tabEmptyData = new TabEmptyViewEntity();
				}

				this._tabEmptyData.TimerText = this._localizationManager.Get("quest_refresh");
				this._tabEmptyData.Description = this._localizationManager.Get("quest_completed_item");
				this._tabEmptyData.RefreshButtonText = this._localizationManager.Get("refresh");
				this._tabEmptyData.ComingSoon = this._localizationManager.Get(UIText.ComingSoon);

				this._tabEmptyData.QuestVipDeactivated = this._localizationManager.Get("quest_vip_deactivated");
				this._tabEmptyData.VipStatus = this._localizationManager.Get("vip_status");
				if (this._vipManager)
				{
					this._tabEmptyData.ActivateVip = this._vipManager.IsActive;
				}

				this._tabEmptyData.ClanMessage = this._localizationManager.Get("quest_clan_deactivated");
				this._tabEmptyData.ActivateClanMessage = this._localizationManager.Get(UIText.Clan);
				if (this._playerInfo != null)
				{
					this._tabEmptyData.HasClan = this._playerInfo.HasClan;
				}

                this._tabEmptyData.QuestCompletedHint = this._localizationManager.Get("quest_completed_hint_1");
                this._tabEmptyData.QuestCompletedHint1 = this._localizationManager.Get("quest_completed_hint_1_1");
                this._tabEmptyData.QuestCompletedHint2 = this._localizationManager.Get("quest_completed_hint_2");

                this._tabEmptyData.Available = this._localizationManager.Get(UIText.Available);
                this._tabEmptyData.Apply = this._localizationManager.Get(UIText.Apply);
                this._tabEmptyData.NotAvailable = this._localizationManager.Get("not_available");
                this._tabEmptyData.BuyAnd = this._localizationManager.Get(UIText.Buy);

                // Item fields are set only when an item is found; otherwise values from an earlier
                // read stay on the shared instance. IdLevel is set even when the record lookup
                // fails.
                ItemLevelCount item = this.GetItem(this.QuestType + 1);

				if (item != null)
				{
					ItemRecord record = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
					if (record != null)
					{
						this._tabEmptyData.ItemName = this._localizationManager.Get(record.name);
						this._tabEmptyData.ItemDescription = this._localizationManager.Get(record.description);
						this._tabEmptyData.ItemQuantity = item.count;
						this._tabEmptyData.ItemIcon = this._spriteManager.GetSprite(record.icon);
						this._tabEmptyData.ItemPrice = this.GetPrice(record);
					}

                    this._tabEmptyData.IdLevel = new IdLevel { id = item.id, level = item.level };
				}

				return this._tabEmptyData;
			}
		}

        /// <summary>
        /// Returns true when the tab must be rebuilt: no data, no view, no rows, a count mismatch,
        /// or a data id without a row. Otherwise it updates the existing rows in place and returns
        /// false. Example: rows 4 and 9 with data 4 and 9 give false, while data 4 and 11 give
        /// true.
        /// </summary>
        public bool IsNeedToUpdateItems(QuestItemData[] data)
        {
            if (data.IsNullOrEmpty() || this.View == null || this.View.Collection.IsNullOrEmpty())
            {
                return true;
            }

            if (data.Length != this.View.Collection.Count)
            {
                return true;
            }

            // Copies each row's reward visibility into the incoming data first, so an expanded
            // reward list stays expanded after the refresh.
            foreach (var item in data)
            {
                if (!item)
                {
                    continue;
                }

                if (!this.View.Collection.ContainsKey(item.Id))
                {
                    continue;
                }

                if (this.View.Collection[item.Id] != null
                    && this.View.Collection[item.Id].Data != null)
                {
                    item.IsRewardsVisible = this.View.Collection[item.Id].Data.IsRewardsVisible;
                }
            }

            // Any non-null entry without a row forces a rebuild; null entries are skipped here but
            // still count toward the length check above.
            foreach (var item in data)
            {
                if (!item)
                {
                    continue;
                }

                if (!this.View.Collection.ContainsKey(item.Id))
                {
                    return true;
                }
            }

            // Every id has a row at this point, so each row gets its new data and mode.
            foreach (QuestItemData item in data)
            {
                if (!item)
                {
                    continue;
                }

                this.View.Collection[item.Id].SetData(item);
                this.SetValidationInfo(this.View.Collection[item.Id], item);
            }

            return false;
        }

        /// <summary>
        /// This and ClearUseLessItems pass straight to the view and do nothing when there is no
        /// view.
        /// </summary>
        public void ClearContent()
        {
            if (this.View != null)
            {
                this.View.ClearAllContent();
            }
        }

        public void ClearUseLessItems()
        {
            if (this.View != null)
            {
                this.View.ClearUseLessItems();
            }
        }
    }
}
