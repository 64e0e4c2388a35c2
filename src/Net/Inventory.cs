/*
 * Keeps the user's item counts in step with server messages. Added items raise each count in
 * ItemManager's user storage, removed items lower them, and both paths then pass the same item
 * list to ThingsManager. Random chest openings skip the storage and go straight to
 * ThingsManager.ReceiveItemHandler with their chests and items.
 */
using Pirates.Managers;
using Locations;
using UnityEngine;
using Net.Summary.Items;
using Pirates;
using Common.Data;

namespace Net
{
	public class AddItemsCommand : INetCommand<AddItemsSummary>
	{
		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private ThingsManager _thingsManager;



		public void Execute(AddItemsSummary data)
		{
			
			// Storage counts are changed before ThingsManager is told. The remove path keeps the
			// same order.
			foreach (ItemLevelCount ilc in data.items)
			{
				_itemManager.UserStorage.IncreaseItemValue(ilc);
			}
						
			_thingsManager.UpdateUserItems(data.items);
		}

		
	}

	public class OpenRandomChestsCommand : INetCommand<OpenRandomChestSummary>
	{
		[Injection.Inject]
		private ThingsManager _thingsManager;

		public void Execute(OpenRandomChestSummary data)
		{
			// Format string for the Unity console messages below; its rich-text tags tint, enlarge
			// and bold the text.
			string logstr = "<color=olive><size=15><b>{0}</b></size></color>";

			if (data == null)
			{
				Debug.LogFormat(logstr, "data is null");
				return;
			}

			if (_thingsManager == null)
			{
				Debug.LogFormat(logstr, "_thingsManager IS NULL");
				return;
			}
			
			_thingsManager.ReceiveItemHandler(data.chests, data.items);
		}
	}

	public class RemoveItemsCommand : INetCommand<RemoveItemsSummary>
	{
		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private ThingsManager _thingsManager;

		public void Execute(RemoveItemsSummary data)
		{
			foreach (ItemLevelCount ilc in data.items)
			{
				_itemManager.UserStorage.DecreaseItemValue(ilc);
			}									

			_thingsManager.UpdateUserItems(data.items);
		}
	}
}
