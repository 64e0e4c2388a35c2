/*
 * Shows an info notification when a clan invite summary arrives: the localized invite text
 * followed by the summary's name.
 */
using Injection;
using Net;
using Pirates.Managers;
using Pirates.UI;
using UnityEngine;

public class ClanInviteCommand : INetCommand<ClanInviteSummary>
{
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private INotificationManager _notificationManager;


    public void Execute(ClanInviteSummary data)
    {
        // A null summary produces no notification.
        if (data != null)
        {
            _notificationManager.NotifyInfoByText(_localizationManager.Get(UIText.ClanInvitePlayer) + " " + data.name);
        }
    }
}
