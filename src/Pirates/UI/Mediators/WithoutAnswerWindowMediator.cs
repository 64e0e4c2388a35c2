/*
 * Shows one mail chain as read-only items. On show it clears items, subscribes to the chain
 * manager and asks the server for the chain whose id came in WithoutAnswerWindowData. Each chain
 * change event replaces every item with one view per chain message, and a reset clears the items
 * and requests the chain again. HideEnd clears the items and removes both subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Net.Summary;
using Injection;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class WithoutAnswerWindowMediator : BaseWindowMediator<WithoutAnswerWindowView>
    {
        [Inject]
        protected MailChainManager _mailChainManager;

        [Inject]
        protected global::Net.ServerRequest _serverRequest;
        [Inject]
        protected TimeFormat _timeFormat;
        
        private MailChainSummary _currentChain;
        /// <summary>
        /// Views built for the drawn chain; CleanContent destroys them and empties the list before
        /// each redraw and on hide.
        /// </summary>
        private IList<IInBoxItemView> _messageViews;

        /// <summary>
        /// Null when Data is not a WithoutAnswerWindowData; then TData.Id throws, and the callers
        /// catch and log it.
        /// </summary>
        private WithoutAnswerWindowData TData
        {
            get { return Data as WithoutAnswerWindowData; }
        }

        public WithoutAnswerWindowMediator() : base()
        {
            _messageViews = new List<IInBoxItemView>();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            try
            {
                CleanContent();
                _mailChainManager.OnChange += OnMailChainChangeHandler;
                _mailChainManager.OnReset += OnMailChainResetHandler;
                // Requested after subscribing, so a chain change caused by this request reaches
                // OnMailChainChangeHandler.
                _serverRequest.getMailsChain(TData.Id);
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        public override void HideEnd()
        {
            base.HideEnd();
            try
            {
                CleanContent();
                _mailChainManager.OnChange -= OnMailChainChangeHandler;
                _mailChainManager.OnReset -= OnMailChainResetHandler;
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        void OnMailChainResetHandler()
        {
            try
            {
                CleanContent();
                _serverRequest.getMailsChain(TData.Id);
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// This handler has no try/catch and checks chain.anotherUser for null before reading it.
        /// It also answers any chain change, not only the
        /// one whose id this window asked for.
        /// </summary>
        void OnMailChainChangeHandler(MailChainSummary chain)
        {
            CleanContent();
            _currentChain = chain;
            for (int i = 0; i < chain.messages.Length; i++)
            {
                // All items share the sender's level, name and clan name, each null when
                // anotherUser or its clanInfo is missing, and the item type comes from the chain
                // type.
                Message message = new Message(chain.anotherUser != null ? chain.anotherUser.level.ToString() : null,
                    chain.anotherUser != null ? chain.anotherUser.name : null, null,
                    chain.anotherUser != null && chain.anotherUser.clanInfo != null ? chain.anotherUser.clanInfo.name : null,
                    _timeFormat.BuildTimeForMessage(chain.messages[i].time), chain.messages[i].text,
                    GetMessageType(chain.type), chain.messages[i].id);
                IInBoxItemView view = Target.CreateItem(message);
                // A null view from CreateItem is skipped and not tracked, so CleanContent never
                // touches it.
                if (view != null)
                {
                    _messageViews.Add(view);
                    if (chain.anotherUser != null)
                    {
                        view.PlayerInfoContainer = true;
                        if (chain.anotherUser.clanInfo != null)
                        {
                            view.ClanInfoContainer = true;
                        }
                    }
                    view.Show();
                }
            }
            
        }

        /// <summary>
        /// Same mapping as the inbox mediator: clan invites and friend requests give AcceptReject,
        /// all other codes give Read.
        /// </summary>
        private MessageType GetMessageType(Int32 type)
        {
            switch (type)
            {
                case (int)MailsType.MAIL_CLAN_INAVITE:
                case (int)MailsType.MAIL_FRIEND_REQUEST:
                    return MessageType.AcceptReject;
                default:
                    return MessageType.Read;
            }
        }

        private void CleanContent()
        {
            foreach (var view in _messageViews)
            {
                view.Destroy();
            }
            _messageViews.Clear();
        }
    }
}
