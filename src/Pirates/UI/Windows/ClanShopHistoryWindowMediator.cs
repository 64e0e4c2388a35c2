/*
 * Builds the clan shop purchase history for its view. On show it localizes the header and help
 * texts, turns each purchase summary held by the clan manager into a row entity, and hands the
 * whole set to the view in one SetContent call. While the window is shown it also listens to the
 * clan manager's purchase event and appends each new purchase through the view's AddItem. Both
 * paths use the same private helpers to derive a row's time, icon, item name and price.
 */
using Constants;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System.Collections.Generic;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Mediates the ClanShopHistoryWindowView.
	/// </summary>
	public class ClanShopHistoryWindowMediator : BaseWindowMediator<ClanShopHistoryWindowView>
	{
		[Inject]
		private LocalizationManager _localization;
		[Inject]
		private ClanManager _clanManager;
		[Inject]
		private TimeFormat _timeFormat;
		[Inject]
		private global::Managers.TimerManager _timer;
		[Inject]
		private global::Records.ItemsMap _itemsMap;
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private global::Utilities.ISpriteManager _spriteManager;

		public ClanShopHistoryWindowMediator()
		{
		}

		public override void ShowStart()
		{
			base.ShowStart();
			Target.TitleLabel = _localization.Get("clan_shop_story");
			// The handler is added on show and removed in HideStart. Purchases that arrive while
			// the window is hidden therefore add no rows, and each showing holds one registration.
			_clanManager.SHOP_PURCHASE += ShopPurchaseHandler;
			ClanShopHistoryEntity entityH = new ClanShopHistoryEntity();
			entityH.Description = _localization.Get("clan_shop_story_help1");
			entityH.AddedToShop = _localization.Get("clan_shop_story_help2");
			entityH.PurchasedFromShop = _localization.Get("clan_shop_story_help3");
			entityH.Date = _localization.Get("date");
			entityH.Name = _localization.Get("name");
			entityH.Item = _localization.Get("item");
			entityH.Price = _localization.Get("price");
			entityH.WarningText = _localization.Get("clan_shop_no_buy");

			// After SetContent the view keeps this entity and appends later rows to this same list
			// object.
			List<ClanShopHistoryItemEntity> items = new List<ClanShopHistoryItemEntity>();
			entityH.Items = items;
			int currentTime = (int)_timer.UnscaladeTime;
			List<Pirates.Net.Summary.ClanShopPurchaseSummary> data = _clanManager.Purchases;
			for (int i = 0; i < data.Count; i++)
			{
				Pirates.Net.Summary.ClanShopPurchaseSummary pSummary = data[i];
				ClanShopHistoryItemEntity entity = new ClanShopHistoryItemEntity();
				items.Add(entity);
				// Purchase time is a count of seconds from GameConstants.BeginTime. A summary time
				// of 3600 gives a moment one hour after it, shown as a clock line and a date line.
				System.DateTime time = GameConstants.BeginTime.AddSeconds(pSummary.time);
				entity.DateTop = time.ToString("HH:mm:ss");
				entity.DateBottom = time.ToString("dd/MM/yyyy");
				entity.Name = pSummary.name;
				entity.Icon = GetSprite(pSummary.action);
				// The text is the localized item name followed by the quantity; an item with count
				// 3 reads "Name (x3)".
				entity.Item = GetItemName(pSummary.item) + " (x" + pSummary.item.count + ")";
				// Concatenating with string.Empty turns the integer total into text, so 150
				// becomes "150".
				entity.Price = string.Empty + GetItemPrite(pSummary); ;
			}
			Target.SetContent(entityH);
		}
		public override void HideStart()
		{
			base.HideStart();
			_clanManager.SHOP_PURCHASE -= ShopPurchaseHandler;
		}
	

		/// <summary>
		/// Builds one row for a purchase reported after the window opened and appends it through
		/// the view, which then re-evaluates the empty-state warning.
		/// </summary>
		private void ShopPurchaseHandler(Pirates.Net.Summary.ClanShopPurchaseSummary summary)
		{
			ClanShopHistoryItemEntity entity = new ClanShopHistoryItemEntity();
			System.DateTime time = GameConstants.BeginTime.AddSeconds(summary.time);
			entity.DateTop = time.ToString("HH:mm:ss");
			entity.DateBottom = time.ToString("dd/MM/yyyy");
			entity.Name = summary.name;
			entity.Item = GetItemName(summary.item);
			entity.Price = string.Empty + GetItemPrite(summary);
			entity.Icon = GetSprite(summary.action);
			Target.AddItem(entity);
		}
		/// <summary>
		/// Chooses the row icon by action: ClanBuy gets the loyalty icon, ClanPurchase gets the
		/// valor icon, and every other action gets null.
		/// </summary>
		private AsyncSprite GetSprite(GameActionType action)
		{
			if (action == GameActionType.ClanBuy)
			{
				return _spriteManager.GetSprite("loyalty_icon");
			}
			if (action == GameActionType.ClanPurchase)
			{
				return _spriteManager.GetSprite("valor_icon");
			}
			return null;
		}

		/// <summary>
		/// Finds the item record for the exact id and level and passes its name through
		/// localization, so the record's name is used as a localization key.
		/// </summary>
		private string GetItemName(Common.Data.ItemLevelCount item)
		{
			string name = _itemsMap.GetItemByIdAndLevel(item.id, item.level).name;
			return _localization.Get(name);
		}
		/// <summary>
		/// The price is the first requirement value of the clan requirement row for this action,
		/// item id and level, multiplied by the bought count. A value of 50 with count 3 gives 150.
		/// A missing row, or a row with no first entry, yields 0.
		/// </summary>
		private int GetItemPrite(Pirates.Net.Summary.ClanShopPurchaseSummary summary)
		{
			RequirementActorRecord resultRow = _requirementRecordMap.Get(GameObjectType.Clan, summary.action, summary.item.id, summary.item.level, false);
			if (resultRow != null && resultRow.GetFirst() != null)
			{
				return resultRow.GetFirst().value * summary.item.count;
			}
			return 0;
		}
	}
}
