/*
 * Handles a failed clan creation. Any error key is shown localized. Then the creation cost, read
 * from two design designations, is added back to the player's storage. The credit happens whether
 * or not an error key was present.
 */
using Net;
using Pirates;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorClanCreateCommand : INetCommand, INetCommand<ClanCreateSummary>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		Pirates.Records.DesignData _designData;

		[Injection.Inject]
		ItemManager _itemManager;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		[Injection.Inject]
		PlayerProfile _playerProfile;

		/// <summary>
		/// The count and item id are read again from design data on every Execute. The fields only
		/// keep the values from the last run.
		/// </summary>
		int _creationPrice;

		int _creationResourceId;

		public ErrorClanCreateCommand()
		{
		}

		public void Execute(ClanCreateSummary data)
		{
			if (!string.IsNullOrEmpty(data.error))
			{
				_notification.NotifyError(_localizationManager.Get(data.error));
			}

			// int.Parse throws on text that is not an integer, and then nothing is credited.
			// Example: a count of "500" and an id of "3" add 500 to item 3.
			_creationPrice = int.Parse(_designData.DesignationRecordMap.GetDesignationById("clan_create_item_count").value);

			_creationResourceId = int.Parse(_designData.DesignationRecordMap.GetDesignationById("clan_create_item_id").value);

			_itemManager.GetStorage(_playerProfile.PlayerInfo.UserId).IncreaseItemValue(_creationResourceId, _creationPrice, 1);
		}
	}
}
