/*
 * Runs the name-change window: it fills the view from owned and shop items, then turns the apply
 * and buy clicks into ActionChangeName objects passed to ActionManager.AddAction. The window data
 * supplies an item action type, a name-length key and a ChangeNameStrategy, which is injected on
 * each show so it can give the current name. While the window is shown, every things-data update
 * rebuilds the model. A non-empty name reported by ChangeNameManager closes the window.
 */
using Common.Data;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using System.Linq;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class ChangeHeroNameMediator : BaseWindowMediator<ChangeHeroNameView>
	{
		[Inject]
		private IInject _inject;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private ItemsMap _itemsMap;
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private ChangeNameManager _changeNameManager;

		/// <summary>
		/// Item that the next click sends. Only GetData sets it, so it keeps its previous value
		/// when neither the owned branch nor the shop branch runs.
		/// </summary>
		private ItemLevelCount _itemLevelCount;
		private ChangeNameWindowData _windowData;

		public override void Mediate(object value)
		{
			base.Mediate(value);

			Target.APPLY_CLICK += OnApply;
			Target.BUY_BUTTON_CLICK += OnBuyChangeName;
		}

		public override void UnMediate()
		{
			base.UnMediate();

			Target.APPLY_CLICK -= OnApply;
			Target.BUY_BUTTON_CLICK -= OnBuyChangeName;
		}

		public override void ShowStart()
		{
			base.ShowStart();

			_thingsManager.OnDataUpdated += OnDataUpdatedHandler;

			_windowData = Data as ChangeNameWindowData;
			// The strategy needs its dependencies injected before GetData reads CurrentName from
			// it.
			_inject.Inject(_windowData.Strategy);
			Target.SetData(GetData(true));
		}

		public override void HideStart()
		{
			base.HideStart();
			_thingsManager.OnDataUpdated -= OnDataUpdatedHandler;
			// Also drops the handler attached by a click, so it does not stay subscribed after the
			// window hides.
			_changeNameManager.NAME_CHANGED -= OnNameChanged;
		}

		private void OnApply()
		{
			_changeNameManager.NAME_CHANGED += OnNameChanged;

			// Apply sends the owned item with its count forced to 1. For example, owning 3 still
			// sends id, level and count 1.
			var item = new ItemLevelCount(_itemLevelCount.id, _itemLevelCount.level, 1);
			_actionManager.AddAction(new ActionChangeName(item, Target.NewHeroName, _windowData, false));
		}

		private void OnBuyChangeName()
		{
			_changeNameManager.NAME_CHANGED += OnNameChanged;

			// Sends _itemLevelCount as GetData left it, which is the count-1 shop item when
			// nothing is owned, and true as the last argument where apply passes false.
			_actionManager.AddAction(new ActionChangeName(_itemLevelCount, Target.NewHeroName, _windowData, true));
		}

		private void OnNameChanged(string newName, global::Net.ChangeNameType type)
		{
			if (string.IsNullOrEmpty(newName)) return;
			Close(false);
		}

		private void OnDataUpdatedHandler()
		{
			// false keeps the name the user is typing instead of resetting it to the strategy's
			// current name.
			Target.SetData(GetData(false));
		}

		/// <summary>
		/// Owned items take priority over the shop. The counts of the non-null owned entries are
		/// summed, so counts 2 and 3 give AvaibleItems 5, and the first entry supplies the
		/// description, the icon and _itemLevelCount. Only a total of 0 lets the shop entry set the
		/// price and item.
		/// </summary>
		private ChangeNameWindowModel GetData(bool isUpdateText)
		{
			var dataModel = new ChangeNameWindowModel();
			var itemsCount = _thingsManager.GetUserItemsByActionType(_windowData.ItemActionType);
			var shopCount = _thingsManager.GetShopItemsByActionType(_windowData.ItemActionType);

			// Requires a non-null first entry, because its id and level pick the record. Later
			// null entries are skipped by the filter below.
			if (itemsCount != null && itemsCount.Count > 0 && itemsCount[0] != null)
			{
				var countAll = itemsCount.Where(i => i != null).Select(i => i.count);
				dataModel.AvaibleItems = countAll.ToArray().Sum();

				var itemRecord = _itemsMap.GetItemByIdAndLevel(itemsCount[0].id, itemsCount[0].level);
				_itemLevelCount = itemsCount[0];
				if (itemRecord != null)
				{
					dataModel.ItemDescription = _localizationManager.Get(itemRecord.description);
					dataModel.ItemIcon = _spriteManager.GetSprite(itemRecord.icon);
				}
			}

			// Also runs when owned entries exist but all their counts are 0, and then the shop
			// item replaces the owned one.
			if (dataModel.AvaibleItems == 0 && shopCount != null && shopCount.Count > 0 && shopCount[0] != null)
			{
				var shopItem = _itemsMap.GetItemByIdAndLevel(shopCount[0].id, shopCount[0].level);
				// The argument order matches the owned case. The shop level goes into the
				// second argument and 1 into the third.
				_itemLevelCount = new ItemLevelCount(shopCount[0].id, shopCount[0].level, 1);
				if (shopItem != null)
				{
					dataModel.Price = _thingsManager.GetPrice(shopItem.id, shopItem.level);
					dataModel.ItemDescription = _localizationManager.Get(shopItem.description);
					dataModel.ItemIcon = _spriteManager.GetSprite(shopItem.icon);
				}
			}

			dataModel.Title = _localizationManager.Get(UIText.NameChange);
			dataModel.MaxNameText = _localizationManager.Get(_windowData.NameLength);
			dataModel.DefaultName = isUpdateText ? _windowData.Strategy.CurrentName : Target.NewHeroName;
			dataModel.NotAvaible = _localizationManager.Get("not_available");
			dataModel.Avaible = _localizationManager.Get(UIText.Available);
			dataModel.Change = _localizationManager.Get("change");
			dataModel.Apply = _localizationManager.Get(UIText.Apply);
			dataModel.BuyAndApply = _localizationManager.Get(UIText.BuyAndUse);
			return dataModel;
		}
	}
}
