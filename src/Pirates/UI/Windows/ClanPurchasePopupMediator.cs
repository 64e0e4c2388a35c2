/*
 * Runs a quantity picker for buying a clan item with clan prowess. Mediate sets the default title
 * key, action type, buy button key and resource id, which subclasses overwrite after calling it,
 * and subscribes to the view's events. ShowStart looks up the requirement record, whose value is
 * the unit price, and builds the first content. The chosen quantity lives in _count: every handler
 * changes it and then calls Validate, which writes the count and total price back to the view.
 * MaxCount is Points divided by Price, so a CLAN_PROWESS event refreshes the slider range and
 * rechecks the count.
 */
using Common.Data;
using Injection;
using Records.Initialization;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net;
using Pirates.Records;
using Pirates.Types;
using System;
using Math = System.Math;
using Managers;

namespace Pirates.UI.Windows
{
	public class ClanPurchasePopupMediator : BaseWindowMediator<ClanPurchasePopupView>
	{
		[Inject]
		protected LocalizationManager _localization;
		[Inject]
		protected ClanManager _clanManager;
		[Inject]
		protected ItemManager _itemManager;
		[Inject]
		protected global::Records.ItemsMap _itemsMap;
		[Inject]
		protected global::Utilities.ISpriteManager _spriteManager;
		[Inject]
		protected PlayerInfo _playerInfo;
		[Inject]
		protected RequirementRecordMap _requirementRecordMap;
		[Inject]
		protected global::Managers.ActionManager _actionManager;
		[Inject]
		protected INotificationManager _notification;

        private ItemRecord _record;

        /// <summary>
        /// The plus and input paths keep this between 0 and MaxCount. The slider path takes the
        /// slider's value, which is bounded by the slider's maximum.
        /// </summary>
        protected int _count = 0;

        protected RequirementItemRecord _requirement;
        /// <summary>
        /// This is the local player's item storage, set in ShowStart. The base class does not read
        /// it, but subclasses read their points from it.
        /// </summary>
        protected ItemStorage _storage;

        protected string Title;
        protected GameActionType ActionType;
        protected string BuyKey;
        /// <summary>
        /// Left empty here; ShowStart falls back to the valor icon unless a subclass sets it first.
        /// </summary>
        protected string ResourceIcon;
        protected int ResourceId;

        public ClanPurchasePopupMediator() { }

		public override void Mediate (object value)
		{
			base.Mediate(value);

            Title = "vailor_points_buy";
            ActionType = GameActionType.ClanPurchase;
		    BuyKey = "order";
		    ResourceId = 4001;

            Target.BUY += BuyHandler;
			Target.CANCEL += CancelHandler;
			Target.MINUS += MinusHandler;
			Target.PLUS += PlusHandler;
			Target.SLIDER += SliderHandler;
			Target.INPUT += InputHandler;
		}

		public override void UnMediate ()
		{			
            Target.BUY -= BuyHandler;
			Target.CANCEL -= CancelHandler;
			Target.MINUS -= MinusHandler;
			Target.PLUS -= PlusHandler;
			Target.SLIDER -= SliderHandler;
			Target.INPUT -= InputHandler;

			base.UnMediate();
		}

		public override void ShowStart()
		{
			base.ShowStart();
            
            Target.TitleLabel = _localization.Get(Title);

            // Without an item, a requirement or an item record, ShowStart returns early and the
            // view keeps its previous content. The prowess subscription is made only after the
            // requirement and storage are found.
            if (Item == null)
                return;

            // The first requirement for this clan action, item id and level is used, and its value
            // becomes the unit price.
            _requirement = _requirementRecordMap.Get(GameObjectType.Clan, ActionType, Item.id, Item.level, false).GetFirst();

            if (_requirement == null)
                return;

            _storage = _itemManager.GetStorage(_playerInfo.UserId);

            // The popup opens at a quantity of 1 when at least one unit is affordable and at 0
            // otherwise.
            _count = MaxCount > 0 ? 1 : 0;
            
            _clanManager.CLAN_PROWESS += ClanProwessHandler;

            var entity = new ClanPurchasePopupEntity();

            var record = _itemsMap.GetItemByIdAndLevel(Item.id, Item.level);

            if (record == null)
                return;

		    entity.Name = _localization.Get(record.name);

			entity.Description = _localization.Get(record.description);

			entity.Icon = _spriteManager.GetSprite(record.icon);

			entity.CountTitle = _localization.Get(UIText.QUANTITY) + ":";

			entity.Count = _count;

			entity.MaxTitle = _localization.Get("max");

			entity.MaxCount = MaxCount;

			entity.PriceTitle = _localization.Get("find_cost");

			// The total price is the unit price times the count; for example, a price of 50 and a
			// count of 1 shows "50".
			entity.Price = string.Empty + Price*_count;

			entity.TotalPoints = "/" + Points;

            entity.Buy = _localization.Get(BuyKey);

			entity.Cancel = _localization.Get(UIText.Cancel);

            if (string.IsNullOrEmpty(ResourceIcon))
                ResourceIcon = "valor_icon";

		    entity.ResourceIcon = _spriteManager.GetSprite(ResourceIcon);

			Target.SetContent(entity);
		}

	    public override void HideStart()
	    {
            base.HideStart();

            _clanManager.CLAN_PROWESS -= ClanProwessHandler;
	    }

	    private void ClanProwessHandler(int value)
	    {
            // The slider range is updated first because the base Validate writes only the count
            // and price.
            Target.MaxCount = MaxCount;
            Validate();
	    }

	    protected virtual int Points
        {
            get
            {
                return _clanManager.ClanProwess;
            }
        }

        protected virtual int MaxCount
        {
            get
            {
                // Integer division rounds down; for example, 130 points at a price of 50 gives 2.
                // Price falls back to 1 when there is no requirement.
                return Points / Price;
            }
        }

		protected int Price
		{
			get
			{
				if (_requirement != null)
					return _requirement.value;

			    return 1;
			}
		}
        
        protected ItemLevelCount Item
		{
			get
			{
				var data = Data as ClanPurchasePopupData;

				if (data == null)
					return null;

				return data.Item;
			}
		}

		protected virtual void Validate()
		{
			Target.Count = _count;

            Target.Price = string.Empty + Price * _count;
		}

		private void SliderHandler(float value)
		{
			// The slider sends a float, and the cast truncates it. An event that repeats the
			// current count is skipped, so Validate does not rerun for it.
			if (((int)value) == _count)
				return;

			_count = ((int)value);

			Validate();
		}

		private void PlusHandler()
		{
			if (_count >= MaxCount)
				return;

			_count++;

			Validate();
		}

		private void MinusHandler()
		{
			if (_count <= 0)
				return;

			_count--;

			Validate();
		}

		private void CancelHandler()
		{
			Close(false);
		}

        protected virtual void BuyHandler()
        {
            // A zero maximum opens the confirm dialog, a zero quantity with something affordable
            // shows an error, and otherwise the purchase is queued for the chosen count and the
            // popup closes.
            if (MaxCount == 0)
            {
                _actionManager.AddAction(new ActionConfirm("vailor_points", "vailor_points_no"));
            }
            else if (_count == 0 && MaxCount > 0)
            {
                _notification.NotifyError("vailor_points_buy_error");
            }
            else
            {
                var record = new ItemLevelCount(Item.id, Item.level, _count);

                _actionManager.AddAction(new ActionClanShopPurchase(record));

                Close(false);
            }
        }

		private void InputHandler(string value)
		{
			value = value.Trim();

			int countValue;

			// Text that does not parse, including an empty field after trimming, resets the count
			// to 0 instead of keeping the old value.
			if (!int.TryParse(value, out countValue))
			{
				_count = 0;

				Validate();

				return;
			}

			// This comparison happens before clamping, so typing a number equal to the current
			// count changes nothing.
			if (_count == countValue)
				return;

			// The typed value is clamped into 0..MaxCount; for example, 999 with a maximum of 4
			// becomes 4, and -3 becomes 0.
			countValue = Math.Min(countValue, MaxCount);

			countValue = Math.Max(countValue, 0);

			_count = countValue;

			Validate();
		}
	}
}
