/*
 * Drives the player avatar window. On each show it builds a HeroAvatarEntity from the profile's
 * icon list and the change-icon items the player owns or can buy, then hands it to the view. The
 * view reports select, apply and buy clicks as indexes into UserIcons. Selecting only previews the
 * sprite. Applying spends an owned item, updates the profile and calls changeIcon; buying queues
 * an action whose callback records the purchase and then applies the same way. Both paths use the
 * _item chosen in GetData, so ShowStart must run before any click is handled.
 */
using System;
using System.Linq;

using Common.Data;
using Injection;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Records.Initialization;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Records;
using Types;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace Pirates.UI.Mediators
{
	public sealed class PlayerAvatarWindowMediator : LocalizedWindowMediator<PlayerAvatarWindowView>
	{
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private ItemsMap _itemsMap;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private INotificationManager _notificationManager;

		/// <summary>
		/// Change-icon item that apply and buy spend; GetData prefers an owned stack over a shop
		/// offer and caps its count at one.
		/// </summary>
		private ItemLevelCount _item;
		/// <summary>
		/// Entity from the last show; OnAvatarSelected looks up preview sprites in it.
		/// </summary>
		private HeroAvatarEntity _data;

		/// <summary>
		/// UnMediate removes these same three handlers, so the two lists must stay in step.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.AvatarView.OnClickApplyAvatar += OnAvatarApplied;
			Target.AvatarView.OnClickBuyAvatar += OnAvatarBuied;
			Target.AvatarView.OnClickSelectAvatar += OnAvatarSelected;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.AvatarView.OnClickApplyAvatar -= OnAvatarApplied;
			Target.AvatarView.OnClickBuyAvatar -= OnAvatarBuied;
			Target.AvatarView.OnClickSelectAvatar -= OnAvatarSelected;
		}

		/// <summary>
		/// Rebuilt on every show, so quantity, price and selection follow the current profile and
		/// inventory.
		/// </summary>
		public override void ShowStart()
		{
			base.ShowStart();
			_data = GetData();
			Target.SetData(_data);
		}

		#region Avatar
		private void OnAvatarApplied(int imageId)
		{
			// Applying with nothing selected (-1) or the avatar already in use is refused, so no
			// item is spent for nothing.
			if (imageId == -1 || _playerProfile.PlayerInfo.UserAvatar.Equals(ImageById(imageId)))
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_change_player_avatar"));
				return;
			}
			// The profile is updated locally, then changeIcon is sent with the item, then the item
			// is deducted from local inventory.
			_playerProfile.PlayerInfo.UserAvatar = ImageById(imageId);
			_serverRequest.changeIcon(ImageById(imageId), _item);
			_thingsManager.UseItem(new Managers.Item { ID = _item.id, Level = _item.level });
			Close(false);
		}

		/// <summary>
		/// Ids that are not keys in Images are ignored; nothing is sent or spent here.
		/// </summary>
		private void OnAvatarSelected(int imageId)
		{
			if (_data.Images.ContainsKey(imageId))
			{
				Target.AvatarView.HeroAvatar.SetSprite(_data.Images[imageId]);
			}
		}

		private void OnAvatarBuied(int imageId)
		{
			if (imageId == -1 || _playerProfile.PlayerInfo.UserAvatar.Equals(ImageById(imageId)))
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_change_player_avatar"));
				return;
			}
			// 110 is passed as it stands; OnAvatarBuiedSuccess is handed to the action as its
			// callback, and the profile change on this path happens only there.
			var action = new ActionChangeAvatar(_item.id, _item.level, 110, imageId, OnAvatarBuiedSuccess);
			_actionManager.AddAction(action);
		}

		private void OnAvatarBuiedSuccess(int imageId)
		{
			_playerProfile.PlayerInfo.UserAvatar = ImageById(imageId);
			// The bought unit is recorded with BuyItem before UseItem spends it.
			_thingsManager.BuyItem(_item.id, _item.level, 1);
			_serverRequest.changeIcon(ImageById(imageId), _item);
			_thingsManager.UseItem(new Managers.Item { ID = _item.id, Level = _item.level });
			Close(false);
		}

		/// <summary>
		/// -1 (no selection) maps to an empty string; any other id indexes UserIcons directly and
		/// must be in range.
		/// </summary>
		private string ImageById(int imageId)
		{
			return imageId == -1 ? string.Empty : _playerProfile.UserIcons[imageId];
		}

		private HeroAvatarEntity GetData()
		{
			var data = new HeroAvatarEntity()
			{
				BuyAndUse = _localizationManager.Get(UIText.BuyAndUse),
				AvaibleText = _localizationManager.Get(UIText.Available),
				NotAvaible = _localizationManager.Get("not_available"),
				ApplyText = _localizationManager.Get(UIText.Apply),
				ChangeText = _localizationManager.Get("change")
			};
			// Keys run 0 to Count-1, the same ids the view sends and ImageById resolves.
			for (int i = 0; i < _playerProfile.UserIcons.Count; i++)
			{
				data.Images.Add(i, _spriteManager.GetSprite(ImageById(i)));
			}
			var userItems = _thingsManager.GetUserItemsByActionType(ItemActionType.ChangeUserIcon);
			var shopItems = _thingsManager.GetShopItemsByActionType(ItemActionType.ChangeUserIcon);
			// Reset so an item from an earlier show can't carry over when neither list yields one.
			_item = null;
			if (userItems != null && userItems.Count > 0)
			{
				var values = (from i in userItems where i != null select i.count);
				if (values != null)
				{
					// Counts of all non-null owned stacks are summed, e.g. stacks of 2 and 3 give
					// 5; any value above 0 makes the view show Apply instead of Buy.
					data.AvaibleQuantity = (values.ToArray()).Sum();
				}
				if (userItems[0] != null)
				{
					// Only the first owned stack is used, even when there are several.
					_item = userItems[0];
					SetDescriptionAndIcon(_item, data);
				}
			}
			// The shop offer is used only when no owned stack was found; its price is the buy
			// requirement's value.
			if (_item == null && shopItems != null && shopItems.Count > 0)
			{
				if (shopItems[0] != null)
				{
					_item = new ItemLevelCount(shopItems[0].id, shopItems[0].level, 1);
					data.CrystallCost = GetPrice(new ItemRecord
					{
						id = shopItems[0].id,
						level = shopItems[0].level
					});
					SetDescriptionAndIcon(_item, data);
				}
			}
			if (_item != null)
			{
				var record = _itemsMap.GetItemByIdAndLevel(_item.id, _item.level);
				data.ItemIcon = _spriteManager.GetSprite(record.icon);
				// Caps the count at one, e.g. an owned stack of 5 becomes count 1, so _item never
				// carries more than one unit to changeIcon; a count of 0 stays 0.
				_item = new ItemLevelCount(_item.id, _item.level, Math.Min(1, _item.count));
			}
			// IndexOf gives -1 when the avatar in use isn't in UserIcons; the view then has no
			// toggle on.
			data.SelectedIndex = _playerProfile.UserIcons.IndexOf(_playerProfile.PlayerInfo.UserAvatar);
			return data;
		}
		#endregion

		private void SetDescriptionAndIcon(ItemLevelCount item, HeroAvatarEntity data)
		{
			if (item == null || data == null || _itemsMap == null)
			{
				return;
			}
			// The record is looked up from the _item field; both callers pass _item itself as
			// item.
			var record = _itemsMap.GetItemByIdAndLevel(_item.id, _item.level);
			if (record != null && _localizationManager != null && _spriteManager != null)
			{
				data.ItemDescription = _localizationManager.Get(record.description);
				data.HeroAvatarIcon = _spriteManager.GetSprite(record.image);
			}
		}

		/// <summary>
		/// Returns the first buy requirement's value, or 0 when no requirement is found.
		/// </summary>
		private int GetPrice(ItemRecord record)
		{
			var requirements = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id,
				record.level);
			if (requirements != null && requirements.GetFirst() != null)
			{
				return requirements.GetFirst().value;
			}
			return 0;
		}
	}
}
