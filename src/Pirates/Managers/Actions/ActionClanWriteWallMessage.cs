using Injection;
using Pirates.UI;
using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Lets the player write a message on the clan wall: opens the message popup, whose send posts
    /// the text to the wall.
    /// </summary>
    public class ActionClanWriteWallMessage : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private global::Net.ServerRequest _serverRequest;

        public override bool Do()
        {
            _windowsManager.Open(WindowId.MESSAGE_POPUP, new MessagePopupData
            {
                TitleKey = "clan_wall",
                MessageKey = UIText.Message,
                SendKey = UIText.Send,
                SendOnlyOnChange = true,
                SendCallback = _serverRequest.clanWallSendMessage
            });
            return true;
        }
    }
}
