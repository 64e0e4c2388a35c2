/*
 * Drives a chat window for one mail chain, whose id comes from the window data. On show, it clears
 * old message views, passes the id to the view, subscribes to the view's answer click and to the
 * mail chain manager's change and reset events, then requests that chain from the server. Each
 * change rebuilds the message list from the chain it receives and keeps that chain so replies can
 * be addressed. A reset clears the list and requests the chain again. On hide, the views are
 * destroyed and every handler added on show is removed, so show and hide must come in pairs. Each
 * step catches and logs its own exceptions.
 */
using Common.Utilities;
using Injection;
using Net;
using Net.Summary;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class ChartWindowMediator : BaseWindowMediator<ChatWindowView>
    {
        [Inject]
        private MailChainManager _mailChainManager;

        [Inject]
        private ServerRequestManager _serverRequestManager;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private LoadSpritesManager _loadSpritesManager;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private LocalizationManager _localizationManager;

        /// <summary>
        /// Views now on screen; CleanMessages destroys them and empties this list.
        /// </summary>
        private IList<IInBoxItemView> _messageViews;
        /// <summary>
        /// Last chain passed to OnMailChainChangeHandler. It stays null until the first change
        /// arrives, and OnAnswerClickHandler reads its anotherUser as the recipient.
        /// </summary>
        private MailChainSummary _currentChain;

        private IChatWindowView ITarget { get { return Target; } }
        /// <summary>
        /// Gives null when Data is not a ChatWindowData, and then reading Id throws. ShowStart and
        /// OnMailChainResetHandler catch and log that exception.
        /// </summary>
        private ChatWindowData TData { get { return Data as ChatWindowData; } }

        public ChartWindowMediator()
        {
            _messageViews = new List<IInBoxItemView>();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            try
            {
                // Clears first so rows left from an earlier showing are not mixed with the new
                // chain.
                CleanMessages();
                ITarget.SetData(GetData(TData.Id));
                ITarget.OnAnswerClick += OnAnswerClickHandler;
                _mailChainManager.OnChange += OnMailChainChangeHandler;
                _mailChainManager.OnReset += OnMailChainResetHandler;
                // Handlers are attached before the request, so any change it triggers reaches
                // OnMailChainChangeHandler.
                _serverRequest.getMailsChain(TData.Id);
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        public override void HideEnd()
        {
            try
            {
                CleanMessages();
                ITarget.OnAnswerClick -= OnAnswerClickHandler;
                _mailChainManager.OnChange -= OnMailChainChangeHandler;
                _mailChainManager.OnReset -= OnMailChainResetHandler;
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        private ChatWindowViewData GetData(Int64 id)
        {
            return new ChatWindowViewData()
            {
                Id = id
            };
        }
        private void CleanMessages()
        {
            try
            {
                // If any Destroy throws, the loop stops and Clear is skipped, so the list keeps
                // its entries and the exception is only logged.
                foreach (var message in _messageViews)
                {
                    message.Destroy();
                }

                _messageViews.Clear();
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }
        /// <summary>
        /// Builds a row for the player's own message. Its name is the localized UIText.You text,
        /// and both info containers are switched on.
        /// </summary>
        private IInBoxItemView CreateMyMessage(MessageSummary message)
        {
            var data = new Message(message.id, _timeFormat.BuildTimeForMessage(message.time))
            {
                Content = message.text,
                Type = MessageType.None,
                Name = _localizationManager.Get(UIText.You)
            };

            var view = ITarget.CreateMyMessage(data);
            view.PlayerInfoContainer = true;
            view.ClanInfoContainer = true;
            return view;
        }

        /// <summary>
        /// Builds a row for the other party. With null userInfo, Level and Name stay null and no
        /// container is enabled. A clan turns on the clan container and asks LoadSpritesManager for
        /// its icon; the callback sets ClanImage on this same instance.
        /// </summary>
        private IInBoxItemView CreateOtherMessage(MessageSummary message, UserShortInfoSummary userInfo)
        {
            var data = new Views.Message(message.id, _timeFormat.BuildTimeForMessage(message.time))
            {
                Content = message.text,
                Type = MessageType.None,
                Level = userInfo != null ? userInfo.level.ToString() : null,
                Name = userInfo != null ? userInfo.name : null
            };
            if (userInfo != null && userInfo.clanInfo != null)
            {
                data.ClanName = userInfo.clanInfo.name;
            }

            var instance = ITarget.CreateOtherMesage(data);
            if (userInfo != null)
            {
                instance.PlayerInfoContainer = true;

                if (userInfo.clanInfo != null)
                {
                    instance.ClanInfoContainer = true;

                    _loadSpritesManager.LoadImage(userInfo.clanInfo.icon, delegate (Sprite x)
                    {
                        instance.ClanImage = x;
                    });
                }
            }

            return instance;
        }


        private void OnApplyClickHandler(long id)
        {

        }
        /// <summary>
        /// The id argument is ignored. The typed text goes to the chain's other user, so nothing is
        /// sent before a chain has arrived; an empty text is silently skipped.
        /// </summary>
        private void OnAnswerClickHandler(long id)
        {
            try
            {
                var text = ITarget.MessageText;
                if (!string.IsNullOrEmpty(text))
                {
                    if (_currentChain != null && _currentChain.anotherUser != null)
                    {
                        _serverRequestManager.sendMailToFriend(_currentChain.anotherUser.id, ITarget.MessageText, 9);
                    }
                    else
                    {
                        Logger.LogError("user's data not found!");
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        private void OnRejectClickHandler(long id)
        {

        }

        private void OnReadClickHandler(long id)
        {

        }

        /// <summary>
        /// Opens the info pop-up with no data; the id is not used.
        /// </summary>
        private void OnInfoClickHandler(long id)
        {
            try
            {
                _windowManager.Open(WindowId.INFO_POP_UP, null);
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        /// <summary>
        /// Drops every row and asks for the same chain id again.
        /// </summary>
        private void OnMailChainResetHandler()
        {
            try
            {
                CleanMessages();
                _serverRequest.getMailsChain(TData.Id);
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }
        /// <summary>
        /// Rebuilds the whole list from the chain. A chain with null messages just leaves the list
        /// empty.
        /// </summary>
        private void OnMailChainChangeHandler(MailChainSummary chain)
        {
            try
            {
                CleanMessages();

                _currentChain = chain;

                if (chain.messages != null)
                {
                    foreach (var item in chain.messages)
                    {
                        IInBoxItemView view;
                        // A message whose from equals chain.id is shown as the other party's; all
                        // others are the player's. With chain.id 42, a message from 42 goes to
                        // CreateOtherMessage with chain.anotherUser, and one from 7 goes to
                        // CreateMyMessage.
                        if (item.from == chain.id)
                        {
                            view = CreateOtherMessage(item, chain.anotherUser);
                        }
                        else {
                            view = CreateMyMessage(item);
                        }

                        // Shown and then tracked, so the next CleanMessages destroys it.
                        view.Show();
                        _messageViews.Add(view);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }
    }
}
