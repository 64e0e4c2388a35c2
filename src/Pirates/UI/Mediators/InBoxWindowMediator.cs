/*
 * Runs the inbox window by keeping one item view per user mail and per system mail, rebuilt from
 * the mail, system-mail and mail-chain managers. On show it clears old views, subscribes to the
 * three managers, asks the server for mails and draws what the managers already hold. Every
 * manager event rebuilds the whole affected list rather than patching it: user mail fills
 * _messageViews, system mail fills _systemMessageViews, and chain events refill both. Item views
 * raise clicks carrying their Id, which the handlers map back to a mail summary to open a chat or
 * read-only window or to send accept and reject requests. HideEnd removes the same subscriptions
 * and destroys all views, so ShowStart and HideEnd must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.UI.Views;
using System.Linq;
using Net.Summary;
using Net;
using Pirates.UI.WindowsData;
using Injection;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class InBoxWindowMediator : LocalizedWindowMediator<InBoxWindowView>
	{
        [Inject]
        protected MailManager _mailManager;
        [Inject]
        protected SystemMailManager _systemMailManager;
        [Inject]
        protected MailChainManager _mailChainManager;
        [Inject]
        protected LocalizationManager _localizationManager;
        [Inject]
        protected LoadSpritesManager _loadSpritesManager;
        [Inject]
        protected ServerRequestManager _serverRequestManager;
        [Inject]
        protected BubbleManager _bubbleManager;
        [Inject]
        protected TimeFormat _timeformat;
       
        /// <summary>
        /// Maps a mail summary id to the view built for it. UpdateMessages fills it and
        /// CleanMessages destroys and empties it, so each rebuild starts with an empty map.
        /// </summary>
        private IDictionary<Int64, IInBoxItemView> _messageViews;
		/// <summary>
		/// Same as _messageViews, but for system mail views; only UpdateSystemMessages and
		/// CleanSystemMessages use it.
		/// </summary>
		private IDictionary<Int64, ISystemMessageView> _systemMessageViews;
        /// <summary>
        /// Ids of the two context bubble buttons; the clan id is added only for senders who have a
        /// clan.
        /// </summary>
        private readonly string bubbleItemUserVisitId = "userVisit";
        private readonly string bubbleItemClanVisitId = "clanVisit";

        public InBoxWindowMediator() : base()
        {
            _messageViews = new Dictionary<Int64, IInBoxItemView>();
			_systemMessageViews = new Dictionary<Int64, ISystemMessageView>();
        }

        /// <summary>
        /// Gives Target through the IInBoxWindowView interface, so the mediator calls only the
        /// interface's CreateMessage and CreateSystemMessage.
        /// </summary>
        protected IInBoxWindowView ITarget
        {
            get { return Target; }
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // If any step throws, the remaining subscriptions, the mail request and the first draw
            // are skipped, and the error is only logged.
            try
            {
                // Clears first so the draw below starts from empty maps and does not hit a
                // duplicate key.
                CleanAllMessages();
                _mailManager.OnAdd += OnMailAddHandler;
                _mailManager.OnChange += OnMailChangeHandler;
                _mailManager.OnChainChange += OnMailChainChangeHandler;
                _mailManager.OnReadChange += OnMailReadChangeHandler;
                _mailManager.OnUpdate += OnMailUpdateHandler;

                _mailChainManager.OnChange += OnMailChainChainChangeHandler;
                _mailChainManager.OnReset += OnMailChainResetHandler;

				_systemMailManager.OnAdd += OnSystemMailAddHandler;
				_systemMailManager.OnChange += OnSystemMailChangeHandler;
				_systemMailManager.OnReadChange += OnSysteMailReadChangeHandler;
				_systemMailManager.OnUpdate += OnSystemMailUpdateHandler;

                // Handlers are subscribed before this request, so manager changes it causes reach
                // them; UpdateAllMessages then draws what the managers already hold.
                _serverRequestManager.getMails();

                UpdateAllMessages();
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
                // Each removal must match an addition in ShowStart; a missing one would keep
                // rebuilding views for a hidden window.
                _mailManager.OnAdd -= OnMailAddHandler;
                _mailManager.OnChange -= OnMailChangeHandler;
                _mailManager.OnChainChange -= OnMailChainChangeHandler;
                _mailManager.OnReadChange -= OnMailReadChangeHandler;
                _mailManager.OnUpdate -= OnMailUpdateHandler;

                _mailChainManager.OnChange -= OnMailChainChainChangeHandler;
                _mailChainManager.OnReset -= OnMailChainResetHandler;

				_systemMailManager.OnAdd -= OnSystemMailAddHandler;
				_systemMailManager.OnChange -= OnSystemMailChangeHandler;
				_systemMailManager.OnReadChange -= OnSysteMailReadChangeHandler;
				_systemMailManager.OnUpdate -= OnSystemMailUpdateHandler;

                // Views are destroyed after unsubscribing, so no handler rebuilds them afterwards.
                CleanAllMessages();
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Each view is destroyed before the map is cleared; clearing alone would drop the
        /// references but leave the views alive.
        /// </summary>
        private void CleanMessages()
        {
            foreach (var view in _messageViews)
            {
                view.Value.Destroy();
            }
            _messageViews.Clear();
        }

		private void CleanSystemMessages()
		{
			foreach (var view in _systemMessageViews)
			{
				view.Value.Destroy();
			}
			_systemMessageViews.Clear();
		}

        private void CleanAllMessages()
        {
            CleanMessages();
            CleanSystemMessages();
        }

        // sysyem messages

        private void OnSystemMailUpdateHandler()
        {
            UpdateSystemMessages();
        }

        private void OnSysteMailReadChangeHandler()
        {
            UpdateSystemMessages();
        }

        private void OnSystemMailChangeHandler()
        {
            UpdateSystemMessages();
        }

        private void OnSystemMailAddHandler(MailSummary obj)
        {
            UpdateSystemMessages();
        }

        private void OnGoToUserLocationClickHandler(Int64 userId)
        {
            Common.Utilities.Logger.LogException(new NotImplementedException());
        }

        private void GoToClanClickHandler(Int64 id)
        {
            Common.Utilities.Logger.LogException(new NotImplementedException());
        }

        private void SetData(Message[] messages, SystemMessage[] systemMessages)
        {
            if (messages != null)
            {
                foreach (Message message in messages)
                {
                    ITarget.CreateMessage(message);
                }
            }
            if (systemMessages != null)
            {
                foreach (SystemMessage systemMessage in systemMessages)
                {
                    ITarget.CreateSystemMessage(systemMessage);
                }
            }
        }

        /// <summary>
        /// Destroys all user mail views, then builds one view per summary in
        /// _mailManager.Collection order. A null collection leaves the list empty.
        /// </summary>
        private void UpdateMessages()
        {
            try
            {
                CleanMessages();
                if (_mailManager.Collection != null)
                {
                    foreach (MailSummary mailSummary in _mailManager.Collection)
                    {
                        // The Message is built with the summary id and the formatted time; content
                        // and type come from the mail type code.
                        Message message = new Message(mailSummary.id, _timeformat.BuildTimeForMessage(mailSummary.time));
                        message.Content = GetContentText(mailSummary.type);
                        message.Id = mailSummary.id;
                        // The type chosen here decides which prefab InBoxWindowView.CreateMessage
                        // instantiates.
                        message.Type = GetMessageType(mailSummary.type);

                        IInBoxItemView messageView = null;
                        if (mailSummary.anotherUser != null)
                        {
                            // Level, name and clan name are set only when the mail has another
                            // user, and clan name only when that user has clanInfo.
                            message.Level = mailSummary.anotherUser.level.ToString();
                            message.Name = mailSummary.anotherUser.name;
                            
                            if (mailSummary.anotherUser.clanInfo != null)
                            {
                                message.ClanName = mailSummary.anotherUser.clanInfo.name;
                            }

                        }
                        
                        messageView = ITarget.CreateMessage(message);

                        // The handlers are attached to each new view and never detached; old views
                        // are destroyed on rebuild instead.
                        messageView.OnApplyClick += OnApplyClickHandler;
                        messageView.OnInfoClick += OnInfoClickHandler;
                        messageView.OnReadClick += OnReadClickHandler;
                        messageView.OnRejectClick += OnRejectClickHandler;

                        // The context bubble is filled only when the view has one and the mail has
                        // a sender: one Visit button for a player without a clan, Visit plus Clan
                        // when clanInfo is set.
                        if (messageView.BubbleComponent != null && mailSummary.anotherUser != null)
                        {
                            messageView.PlayerInfoContainer = true;
                            BubbleItem[] items = null;
                            if (mailSummary.anotherUser.clanInfo == null)
                            {
                                items = GetContextButtonsInfoForMessageView((long)mailSummary.anotherUser.id);
                            }
                            else
                            {
                                items = GetContextButtonsInfoForMessageView((long)mailSummary.anotherUser.id, (long)mailSummary.anotherUser.clanInfo.id);
                                messageView.ClanInfoContainer = true;
                            }
                            if (items != null)
                            {
                                foreach (var item in items)
                                {
                                    messageView.BubbleComponent.AddBubbleItem(item);
                                }
                            }
                        }

                        // Dictionary.Add throws on a duplicate mail id; the catch below logs it,
                        // and the summaries after it are not drawn.
                        _messageViews.Add(mailSummary.id, messageView);

                        if (mailSummary.anotherUser != null && mailSummary.anotherUser.clanInfo != null)
                        {
                            // messageView is declared inside the loop, so each image callback
                            // writes to the view of its own iteration, even if the image arrives
                            // after the loop ends.
                            _loadSpritesManager.LoadImage(mailSummary.anotherUser.clanInfo.icon, (x) => { messageView.ClanImage = x; });
                        }

                        messageView.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

       
        /// <summary>
        /// The delegate captures userId, so the Visit button of each message calls the handler with
        /// that message's sender.
        /// </summary>
        private BubbleItem[] GetContextButtonsInfoForMessageView(Int64 userId)
        {
            return new BubbleItem[]
            {
                new BubbleItem(bubbleItemUserVisitId, _localizationManager.Get(UIText.Visit),
                    delegate { OnGoToUserLocationClickHandler(userId); })
            };
        }

        /// <summary>
        /// Like the one-argument overload, but adds a Clan button whose delegate captures clanId.
        /// </summary>
        private BubbleItem[] GetContextButtonsInfoForMessageView(Int64 userId, Int64 clanId)
        {
            return new BubbleItem[]
            {
                new BubbleItem(bubbleItemUserVisitId, _localizationManager.Get(UIText.Visit),
                    delegate { OnGoToUserLocationClickHandler(userId); }),
                new BubbleItem(bubbleItemClanVisitId, _localizationManager.Get(UIText.Clan),
                    delegate { GoToClanClickHandler(clanId); })
            };
        }

        /// <summary>
        /// Rebuilds system mail the same way as UpdateMessages, but with no click handlers or
        /// bubble. The sender's clan icon, when present, becomes the message image.
        /// </summary>
        private void UpdateSystemMessages()
        {
            try
            {
                CleanSystemMessages();
                if (_systemMailManager.Collection != null)
                {
                    foreach (MailSummary mailSummary in _systemMailManager.Collection)
                    {
                        SystemMessage message = new SystemMessage(mailSummary.id, _timeformat.BuildTimeForMessage(mailSummary.time));
                        message.Message = GetContentText(mailSummary.type);
                        message.Id = mailSummary.id;
                        ISystemMessageView systemMessageView = ITarget.CreateSystemMessage(message);
                        _systemMessageViews.Add(mailSummary.id, systemMessageView);

                        if (mailSummary.anotherUser != null && mailSummary.anotherUser.clanInfo != null)
                        {
                            _loadSpritesManager.LoadImage(mailSummary.anotherUser.clanInfo.icon,
                                (x) => { systemMessageView.MessageImage = x; });
                        }

                        systemMessageView.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        private void UpdateAllMessages()
        {
            UpdateMessages();
            UpdateSystemMessages();
        }

        /// <summary>
        /// MAIL_CLAN_INAVITE and MAIL_FRIEND_REQUEST give AcceptReject; every other code, for
        /// example MAIL_CLAN_KICK, gives Read.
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

        /// <summary>
        /// Maps the mail type to a localization key and looks it up. The localized text is returned
        /// when it is non-empty, otherwise the key itself. For example, MAIL_FRIEND_KICK selects
        /// UIText.SmsFriendKick, and if no translation exists the key text is shown. Codes that are
        /// not listed select no key.
        /// </summary>
        private string GetContentText(Int32 type)
        {
            string formatText = string.Empty;
            switch (type)
            {
                case (int)MailsType.MAIL_CLAN_INFO:
                    formatText = UIText.SmsClanInfo;
                    break;
                case (int)MailsType.MAIL_CLAN_INAVITE:
                    formatText = UIText.SmsClanAdd;
                    break;
                case (int)MailsType.MAIL_CLAN_LEAD:
                    formatText = UIText.SmsClanLead;
                    break;
                case (int)MailsType.MAIL_CLAN_KICK:
                    formatText = UIText.SmsClanKick;
                    break;
                case (int)MailsType.MAIL_FRIEND_KICK:
                    formatText = UIText.SmsFriendKick;
                    break;
                case (int)MailsType.MAIL_FRIEND_REQUEST:
                    formatText = UIText.SmsFriendAdd;
                    break;
                case (int)MailsType.MAIL_FRIEND:
                    formatText = UIText.SmsFriend;
                    break;
                case (int)MailsType.MAIL_CLAN_INAVIT_REJECT:
                    formatText = UIText.SmsClanFalse;
                    break;
                case (int)MailsType.MAIL_CLAN_INAVIT_ACCEPT:
                    formatText = UIText.SmsClanTrue;
                    break;
            }
            string text = _localizationManager.Get(formatText);
            string result = !string.IsNullOrEmpty(text) ? text : formatText;
            return result;
        }

        /// <summary>
        /// The user-mail handlers ignore their arguments and rebuild the whole user list.
        /// </summary>
        private void OnMailUpdateHandler()
        {
            UpdateMessages();
        }

        private void OnMailReadChangeHandler()
        {
            UpdateMessages();
        }

        private void OnMailChainChangeHandler(MailSummary obj)
        {
            UpdateMessages();
        }

        private void OnMailChangeHandler()
        {
            UpdateMessages();
        }

        private void OnMailAddHandler(MailSummary obj)
        {
            UpdateMessages();
        }

        /// <summary>
        /// Chain resets and chain changes rebuild both lists, user and system.
        /// </summary>
        private void OnMailChainResetHandler()
        {
            UpdateAllMessages();
        }

        private void OnMailChainChainChangeHandler(MailChainSummary obj)
        {
            UpdateAllMessages();
        }

        private WindowData GetChatWindowData(Int64 id)
        {
            return new ChatWindowData(id);
        }

        private WindowData GetWithOutAnswerMessageWindowData(Int64 id)
        {
            return new WithoutAnswerWindowData(id);
        }

        /// <summary>
        /// Finds the view with this Id and shows its bubble. First throws when no view matches, and
        /// that is caught and logged.
        /// </summary>
        private void OnInfoClickHandler(Int64 id)
        {
            try
            {
                BubbleComponent bubbleComponent = _messageViews.Values.First(x => x.Id == id).BubbleComponent;
                if (bubbleComponent != null)
                {
                    _bubbleManager.ShowBubble(bubbleComponent);
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }

        }

        /// <summary>
        /// Takes the map key of the view with this Id as the chain id, then the summary with that
        /// id. First throws InvalidOperationException when either is missing, which the catch logs.
        /// </summary>
        private void OnReadClickHandler(Int64 id)
        {
            try
            {
                var item = _messageViews.First(x => x.Value.Id == id);
                Int64 chainId = item.Key;
                MailSummary mail = _mailManager.Collection.First(x => x.id == chainId);
                // This PathWindow names the inbox window with no data and is passed as the path
                // argument of each Open call below.
                PathWindow pw = new PathWindow();
                pw.data = null;
                pw.Id = WindowId.IN_BOX_WINDOW;
                if (mail != null)
                {
                    switch (mail.type)
                    {
                        // Clan-lead mail opens the read-only window; any type other than the clan
                        // types listed here opens the chat window for chainId.
                        case (int)MailsType.MAIL_CLAN_LEAD:
                            _windowManager.Open(WindowId.WITH_OUT_ANSWER_MESSAGE_WINDOW,
                                GetWithOutAnswerMessageWindowData(chainId), pw);
                            break;
                        case (int)MailsType.MAIL_CLAN_INFO:
                            Common.Utilities.Logger.LogException(new NotImplementedException());
                            break;
                        default:
                            _windowManager.Open(WindowId.CHAT_WINDOW, GetChatWindowData(chainId), pw);
                            break;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Uses the same view-to-summary lookup as OnReadClickHandler. A clan invitation is
        /// accepted and mails are requested again; a friend request calls addFriend; other types
        /// send nothing.
        /// </summary>
        private void OnApplyClickHandler(Int64 id)
        {
            try
            {
                var item = _messageViews.First(x => x.Value.Id == id);
                Int64 chainId = item.Key;
                MailSummary mail = _mailManager.Collection.First(x => x.id == chainId);
                if (mail != null)
                {
                    switch (mail.type)
                    {
                        case (int)MailsType.MAIL_CLAN_INAVITE:
                            _serverRequestManager.clanAcceptInvitation(id);
                            _serverRequestManager.getMails();
                            break;
                        case (int)MailsType.MAIL_FRIEND_REQUEST:
                            _serverRequestManager.addFriend(id);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Sends a reject request for clan invitations and friend requests, then removes the view
        /// for every type, including types that send no request.
        /// </summary>
        private void OnRejectClickHandler(Int64 id)
        {
            try
            {
                var item = _messageViews.First(x => x.Value.Id == id);
                Int64 chainId = item.Key;
                MailSummary mail = _mailManager.Collection.First(x => x.id == chainId);
                if (mail != null)
                {
                    switch (mail.type)
                    {
                        case (int)MailsType.MAIL_CLAN_INAVITE:
                            _serverRequestManager.clanRejectInvitation(id);
                            break;
                        case (int)MailsType.MAIL_FRIEND_REQUEST:
                            _serverRequestManager.rejectFriendInvite(id);
                            break;
                        default:
                            break;
                    }
                }
                // Runs inside the try, so an exception from the lookup in RemoveAnyMessageById is
                // logged here.
                RemoveAnyMessageById(id);
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Removes the entry through ICollection&lt;KeyValuePair&gt;.Remove, which needs both key
        /// and value to match, then destroys the view whatever Remove returned. First throws when
        /// no view has the id, and the exception goes to the caller.
        /// </summary>
        private bool RemoveAnyMessageById(Int64 id)
        {
            var item = _messageViews.First(x => x.Value.Id == id);
            var result = _messageViews.Remove(item);
            item.Value.Destroy();
            return result;
        }

    }
}
