/*
 * Handles a failed rename. ChangeNameManager parses every summary, and only a summary with a
 * non-empty error key goes on to show a localized error notification.
 */
using Net;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorChangeNameCommand : INetCommand, INetCommand<ChangeNameErrorSummary>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		[Injection.Inject]
		ChangeNameManager _changeNameManager;

		[Injection.Inject]
		Map.MapUserManager _mapUserManager;

		[Injection.Inject]
		HeroManager _heroManager;

		[Injection.Inject]
		ThingsManager _thingsManager;

		[Injection.Inject]
		PlayerInfo _playerInfo;

        [Injection.Inject]
        ItemManager _itemManager;

        public ErrorChangeNameCommand()
		{
		}

		public void Execute(ChangeNameErrorSummary data)
		{
			_changeNameManager.Parse(data);

			// Parse runs before this check, so the manager also sees summaries whose error is
			// empty.
			if (string.IsNullOrEmpty(data.error))
			{
				return;
			}


			_notification.NotifyError(_localizationManager.Get(data.error));

            // For a clan-name change, the clan name is set back to the summary's currentName. The
            // UserStorage entry with id 145 is then increased by 1, with 1 as the third argument.
            if(data.type == ChangeNameType.ClanName)
            {
                _playerInfo.ClanName = data.currentName;

                _itemManager.UserStorage.IncreaseItemValue(145, 1, 1);
            }
		}
	}
}
