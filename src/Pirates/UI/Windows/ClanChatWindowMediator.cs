/*
 * Mediates the clan chat window. It owns one tab mediator for common chat and one for clan chat,
 * switching between them when the view's tab events fire. It sends typed messages to the server on
 * whichever channel ChatManager last recorded, and remembers unsent input separately for each tab.
 * Mediate creates, injects and initializes both tab mediators before subscribing to view events.
 * UnMediate reverses this and disposes both.
 */
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanChatWindowMediator : Managers.BaseWindowMediator<ClanChatWindowView>
    {
        [Injection.Inject]
        private Injection.IInject _inject;

        [Injection.Inject]
        private LocalizationManager _localization;

        [Injection.Inject]
        private ServerRequest _serverRequest;

        [Injection.Inject]
        private ChatManager _chatManager;

        /// <summary>
        /// Created in Mediate with the view's tab views, then injected and initialized. Disposed in
        /// UnMediate.
        /// </summary>
        private ClanChatCommonTabMediator _commonTabMediator;
        private ClanChatTabMediator _clanTabMediator;

        /// <summary>
        /// Unsent draft text for each tab, restored into the input whenever that tab is selected.
        /// </summary>
        private string _commonText = string.Empty;
        private string _clanText = string.Empty;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Injection must come before Initialize, because the tab mediators rely on injected
            // managers.
            _commonTabMediator = new ClanChatCommonTabMediator(Target.CommonTabView);
            _inject.Inject(_commonTabMediator);
            _commonTabMediator.Initialize();

            _clanTabMediator = new ClanChatTabMediator(Target.ClanTabView);
            _inject.Inject(_clanTabMediator);
            _clanTabMediator.Initialize();

            Target.COMMON += CommonHandler;
            Target.CLAN += ClanHandler;
            Target.SEND_MESSAGE += SendMessageHandler;
            Target.END_EDIT += EndEditHandler;
        }

        public override void UnMediate()
        {
            Target.COMMON -= CommonHandler;
            Target.CLAN -= ClanHandler;
            Target.SEND_MESSAGE -= SendMessageHandler;
            Target.END_EDIT -= EndEditHandler;

            _commonTabMediator.Dispose();
            _clanTabMediator.Dispose();
            base.UnMediate();
        }

        /// <summary>
        /// Selecting the tab here triggers CommonHandler or ClanHandler through the view. This
        /// shows the matching tab mediator and restores its draft.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get("chat_up");
            Target.SetContent(_localization.Get(UIText.Chat),
                _localization.Get(UIText.ChatClan),
                _localization.Get("write_message"),
                _localization.Get(UIText.Send));


            // Any channel other than COMMON opens the clan tab.
            if (_chatManager.LastChannel == ChatChannel.COMMON)
            {
                Target.SetTab(ClanChatTab.COMMON);
            }
            else
            {
                Target.SetTab(ClanChatTab.CLAN);
            }
        }

        /// <summary>
        /// SetChannel runs before SetInputText. Any END_EDIT the input raises while its text is
        /// replaced is then stored against the newly selected tab.
        /// </summary>
        private void CommonHandler()
        {
            _chatManager.SetChannel(ChatChannel.COMMON);
            _commonTabMediator.Show();
            _clanTabMediator.Hide();

            Target.SetInputText(_commonText);
        }

        private void ClanHandler()
        {
            _chatManager.SetChannel(ChatChannel.CLAN);
            _commonTabMediator.Hide();
            _clanTabMediator.Show();

            Target.SetInputText(_clanText);
        }

        /// <summary>
        /// After trimming, empty text and text equal to the localized placeholder are ignored, and
        /// no request is sent.
        /// </summary>
        private void SendMessageHandler(string message)
        {
            message = message.Trim();
            if (message.Length == 0)
            {
                return;
            }

            if (message == _localization.Get("write_message"))
            {
                return;
            }

            // The channel comes from ChatManager.LastChannel, which CommonHandler and ClanHandler
            // set, so messages go to the tab on screen.
            if (_chatManager.LastChannel == ChatChannel.COMMON)
            {
                _serverRequest.sendChatMessage(message);
            }
            else
            {
                _serverRequest.sendChatClanMessage(message);
            }

            // The input and the current tab's draft are cleared only after a send. The other tab's
            // draft is kept.
            Target.SetInputText(string.Empty);
            SaveTabText = string.Empty;
        }

        /// <summary>
        /// Write-only. The value is stored in the draft of whichever tab ChatManager.LastChannel
        /// currently points to.
        /// </summary>
        private string SaveTabText
        {
            set
            {
                if (_chatManager.LastChannel == ChatChannel.COMMON)
                {
                    _commonText = value;
                }
                else
                {
                    _clanText = value;
                }
            }
        }

        /// <summary>
        /// Called on every value change of the input, so the draft tracks each keystroke.
        /// </summary>
        private void EndEditHandler(string text)
        {
            SaveTabText = text;
        }
    }
}
