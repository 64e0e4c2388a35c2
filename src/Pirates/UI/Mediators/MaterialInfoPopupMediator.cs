/*
 * Shows details of one material item. When the popup opens, the mediator reads its
 * MaterialInfoPopupData, fills in localized texts, sprites, level colors and, for runes, buff
 * bonuses, then hands the data to MaterialInfoPopupView. The view's extract button comes back
 * here: the handler closes the popup and opens the buy-and-use window for rune extraction, using
 * the data that ShowStart stored.
 */
namespace Pirates.UI.Mediators
{
	using Common.Data;
	using Injection;
	using Pirates.Managers;
	using Pirates.Managers.Actions;
	using Pirates.Records;
	using Pirates.UI.Components;
	using Pirates.UI.Views;
	using Pirates.UI.WindowsData;
	using Pirates.Utilities;
	using global::Records.Initialization;
	using UnityEngine;
	using global::Utilities;
	using Views;

	public class MaterialInfoPopupMediator : BaseWindowMediator<MaterialInfoPopupView>
	{
		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private ISpriteManager _spriteManager;

        [Inject]
        private global::Records.ItemsMap _itemMap;

		[Inject]
		private ColorLevelItemConfigurator _colorLevelItemConfigurator;

		[Inject]
		private BuffRecordMap _buffRecordMap;

		[Inject]
		private HeroInventoryManager _heroInventoryManager;

		/// <summary>
		/// Set by ShowStart and read later by OnExtractRuneClick.
		/// </summary>
		private MaterialInfoPopupData _data;

		public override void Mediate(object value)
		{
			base.Mediate(value);
			this.Target.ON_EXTRACT_RUNE_CLICK += this.OnExtractRuneClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			this.Target.ON_EXTRACT_RUNE_CLICK -= this.OnExtractRuneClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			// If Data is missing or of another type, the popup closes at once and the view never
			// gets SetData.
			this._data = this.Data as MaterialInfoPopupData;
			if (this._data == null)
			{
				this.Close(false);
				return;
			}
			// Fields of the passed object are overwritten in place: Title holds a localization key
			// before this call and the localized text after it.
			this.LocalizeAndUpdateData(this._data);
			if (this.Target != null)
			{
				this.Target.SetData(this._data);
			}
		}

		private void LocalizeAndUpdateData(MaterialInfoPopupData data)
		{
			if (data == null || data.ItemRecord == null)
			{
				return;
			}
			// If the record or any of these services is missing, the data reaches the view
			// unchanged.
			if (this._localizationManager == null || this._spriteManager == null || this._itemMap == null || this._buffRecordMap == null)
			{
				return;
			}
			data.Title = this._localizationManager.Get(data.Title);
			data.Icon = this._spriteManager.GetSprite(data.ItemRecord.icon);
			// For example, a localized name "Iron Rune", level 3 and Lvl text "lvl" give "Iron
			// Rune 3 lvl".
			data.Name = string.Format("{0} {1} {2}", this._localizationManager.Get(data.ItemRecord.name), data.ItemRecord.level, this._localizationManager.Get(UIText.Lvl));
			data.Description = this._localizationManager.Get(data.ItemRecord.description);
			// When there is no color info for the level, Background and GlowColor keep whatever
			// values the data arrived with.
			ColorLevelItemConfigurator.ColorInfo info = this._colorLevelItemConfigurator.GetInfo(data.ItemRecord.level);
			if (info != null)
			{
				data.Background = info.sprite;
				data.GlowColor = info.color;
			}
			// Bonuses are rebuilt only for runes with a non-empty items array; other items keep
			// the Bonuses they arrived with.
			if (data.ItemRecord.type == global::Types.ItemTypes.Rune && (data.ItemRecord.items != null && data.ItemRecord.items.Length > 0))
			{
				BuffRecord[] buffs = this._buffRecordMap.GetBuffs(Pirates.Types.GameObjectType.Item, data.ItemRecord.id, data.ItemRecord.level, false);
				data.Bonuses = new BonusDescription[buffs.Length];
				for (var i = 0; i < data.Bonuses.Length; i++)
				{
					data.Bonuses[i] = new BonusDescription();
					// A null buff still gets an empty BonusDescription, so the array length always
					// matches the buff count.
					if (buffs[i] != null)
					{
						data.Bonuses[i].Name = this._localizationManager.Get(buffs[i].name);
						data.Bonuses[i].Value = TextsUtilites.GetBuffValue(buffs[i]);
					}
				}
			}
		}

		private void OnExtractRuneClick()
		{
			var data = new BuyAndUseObjectData()
			{
				ResourceID = -1,
				ActionType = global::Types.ItemActionType.ExtractRune,
				Title = "rune_extract_up",
				State = ViewState.None,
				SortType = SortType.RuneSort
			};

			Close(false);
			// The popup is closed before the lookup, so if the inventory has no such composite
			// item nothing else opens; otherwise the rune entry carries the level from the
			// inventory, not from ItemRecord.
			IdLevelCountOrderId item = this._heroInventoryManager.GetCompositeItem(this._data.ObjectId, this._data.ItemRecord.id);
			if( item != null )
			{
				data.RuneItem = new RuneItem(this._data.ObjectId, this._data.ItemRecord.id, this._data.SlotId, item.level);
				_windowManager.Open(true, WindowId.BUY_AND_USE_OBJECT, data);
			}
		}
	}
}
