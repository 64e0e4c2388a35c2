/*
 * Drives the conversation panel inside the player info window. It binds to a PostDialogWindowView,
 * loads the conversation with the player in UserId through PostManager, and turns DialogueMessage
 * records into PostMessageEntity rows for the view. Mediate and UnMediate wire the view's send,
 * input and avatar events, while ShowStart and HideStart manage subscriptions to PostManager's
 * message events. ShowStart either asks the server for the dialogue and waits for CHANGE_MESSAGES,
 * or renders at once when PostManager has no dialog id for the user. Talker, DialogId and TalkerId
 * are shared state read by the row builders, so UpdateTalker runs before any rows are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Data;
using Injection;
using Managers;
using MVC;
using Net;
using Pirates.Net.Summary;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class PlayerInfoDialogMediator
    {
        #region Service

        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ITimer _timer;
        [Inject]
        private ServerTimeManager _serverTimeManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private PostManager _postManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private ServerRequest _serverRequest;

        #endregion

        /// <summary>
        /// Only stores the view and hooks its events and touches no injected field, so the window
        /// mediator can call it before injecting this object.
        /// </summary>
        public void Mediate(PostDialogWindowView value)
        {
            // A null view is logged and ignored, which leaves Target unset, so every later call
            // that needs Target logs again and does nothing.
            if (null == value)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target = value;

            Target.SendButtonClick += SendButtonClick;
            Target.InputEdit += InputEdit;
            Target.AvatarClick += AvatarClick;
        }

        /// <summary>
        /// Detaches the same three handlers that Mediate attached; Target stays assigned
        /// afterwards.
        /// </summary>
        public void UnMediate()
        {
            if (null == Target)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.SendButtonClick -= SendButtonClick;
            Target.InputEdit -= InputEdit;
            Target.AvatarClick -= AvatarClick;
        }

        public void ShowStart()
        {
            if (null == Target)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.DefaultInputText = _localizationManager.Get("sms_text");
            Target.ButtonText = _localizationManager.Get(UIText.Send);

            // The view is emptied first so rows from an earlier ShowStart are not mixed with the
            // conversation about to be loaded.
            Target.Clear();
            TalkerId = UserId;

            // A positive id means a conversation already exists: the dialogue is requested and
            // OnReceive waits for CHANGE_MESSAGES. Otherwise OnReceive runs now with its default
            // of -1, which shows an empty panel with a placeholder talker.
            long dialogId = _postManager.GetDialogId(UserId);
            if (0 < dialogId)
            {
                _serverRequest.mailGetDialogue(dialogId);
                _postManager.CHANGE_MESSAGES += OnReceive;
            }
            else OnReceive();

            // Subscribed after the initial load is started, and kept until HideStart, so live
            // messages are appended as they arrive.
            _postManager.ADD_MESSAGE += OnAddMessage;
        }

        /// <summary>
        /// Only ADD_MESSAGE is released here; a pending CHANGE_MESSAGES subscription from ShowStart
        /// stays until OnReceive removes it.
        /// </summary>
        public void HideStart()
        {
            _postManager.ADD_MESSAGE -= OnAddMessage;
        }

        #region Public Property

        /// <summary>
        /// Set by the window mediator before ShowStart; it names the other player whose
        /// conversation is shown.
        /// </summary>
        public int UserId
        {
            get; set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// isNew asks the view to reload when a different known dialog replaces the current one.
        /// For example DialogId 5 and incoming 7 gives true; incoming 5 gives false; a DialogId of
        /// 0 or -1 always gives false.
        /// </summary>
        private void OnReceive(long dialogId = -1)
        {
            bool isNew = DialogId > 0 && DialogId != dialogId;

            DialogId = dialogId;
            TalkerId = UserId;

            // Unsubscribing inside the handler makes the wait one-shot, so later CHANGE_MESSAGES
            // events for other dialogs do not redraw this panel.
            _postManager.CHANGE_MESSAGES -= OnReceive;

            UpdateTalker(dialogId);
            UpdateContent(isNew);
        }

        /// <summary>
        /// With a positive id the talker comes from PostManager.CurrentDialogTalker; otherwise a
        /// placeholder with UserId and empty name and icon is used, so the other player's rows get
        /// an empty name and GetSprite receives an empty string.
        /// </summary>
        private void UpdateTalker(long dialogId)
        {
            ShortPlayerInfo info = 0 < dialogId ? _postManager.CurrentDialogTalker : null;
            Talker = new ShortPlayerInfo
            {
                id = info != null ? info.id : UserId,
                name = info != null ? info.name : string.Empty,
                icon = info != null ? info.icon : string.Empty,
            };
        }

        private void UpdateContent(bool reload)
        {
            if (null == Target)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            // Entity is rebuilt from PostManager on every call, so the view always receives the
            // full current list for DialogId.
            Target.SetData(Entity, reload);
        }

        /// <summary>
        /// Only messages written by the local player or the current talker belong to this panel;
        /// all others are dropped before Target is even checked.
        /// </summary>
        private void OnAddMessage(DialogueMessage message)
        {
            if (message.from != MyId && message.from != TalkerId)
                return;

            if (null == Target)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            // A conversation that had no id when the panel opened takes the id carried by its
            // first message, so later full reloads read that dialog and the talker comes from
            // PostManager.
            DialogId = message.dialogueId;
            UpdateTalker(message.dialogueId);

            // The row is built with the same field mapping as Entity, so appended and reloaded
            // rows look alike.
            Target.AddMessage(new PostMessageEntity
            {
                MessageId = message.messageId,
                UserId = message.from,
                Type = GetTypeById(message.from),
                Name = GetNameById(message.from),
                Avatar = GetAvatarById(message.from),
                Message = message.text,
                Date = _timeFormat.DateFormat2(message.time),
                Time = _timeFormat.DateFormat(message.time, "HH:mm"),
            });
        }

        /// <summary>
        /// Opening another player's profile is queued as an action rather than done here.
        /// </summary>
        private void AvatarClick(int userId)
        {
            _actionManager.AddAction(
                new ActionOpenPlayerInfo(userId));
        }

        private void InputEdit()
        {
        }

        private void SendButtonClick()
        {
            if (null == Target)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            // Input is trimmed, then the placeholder text and empty results are rejected. For
            // example "  hi  " is sent as "hi", while "   " becomes empty and is dropped.
            string message = Target.InputText.Trim();
            if (message == Target.DefaultInputText)
                return;

            if (string.IsNullOrEmpty(message))
                return;

            if (message != string.Empty)
            {
                // The message goes to TalkerId and the input is cleared; this method adds no row
                // itself, so the view only gains one through OnAddMessage.
                _postManager.SendMessage(message, TalkerId);
                Target.InputText = string.Empty;
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Built fresh on each read from PostManager's messages for DialogId; a null list yields an
        /// empty result rather than null.
        /// </summary>
        private List<PostMessageEntity> Entity
        {
            get
            {
                var result = new List<PostMessageEntity>();

                List<DialogueMessage> messages = _postManager.GetDialogMessages(DialogId, true);
                if (null == messages)
                    return result;
                

                foreach (DialogueMessage message in messages)
                {
                    result.Add(new PostMessageEntity
                    {
                        MessageId = message.messageId,
                        UserId = message.from,
                        Type = GetTypeById(message.from),
                        Name = GetNameById(message.from),
                        Avatar = GetAvatarById(message.from),
                        Message = message.text,
                        Date = _timeFormat.DateFormat2(message.time),
                        Time = _timeFormat.DateFormat(message.time, "HH:mm"),
                    });
                }

                return result;
            }
        }

        /// <summary>
        /// 1 marks the local player's own messages and 0 every other sender.
        /// </summary>
        private int GetTypeById(int id)
        {
            if (id == MyId)
                return 1;
            return 0;
        }

        /// <summary>
        /// Any id other than the local player's falls back to the talker's name; OnAddMessage has
        /// already filtered out other senders.
        /// </summary>
        private string GetNameById(int id)
        {
            if (id == MyId)
                return _playerProfile.PlayerInfo.UserName;
            else if (null != Talker)
                return Talker.name;

            return string.Empty;
        }

        /// <summary>
        /// Mirrors GetNameById; null is returned only when Talker has not been set yet.
        /// </summary>
        private AsyncSprite GetAvatarById(int id)
        {
            if (id == MyId)
                return _spriteManager.GetSprite(_playerProfile.PlayerInfo.UserAvatar);
            else if (null != Talker)
                return _spriteManager.GetSprite(Talker.icon);

            return null;
        }

        #endregion

        #region Data

        private ShortPlayerInfo Talker
        {
            get; set;
        }

        private PostDialogWindowView Target
        {
            get; set;
        }

        #region Dialog

        /// <summary>
        /// Идетификатор диалога.
        /// </summary>
        private long DialogId
        {
            get; set;
        }

        /// <summary>
        /// Идетификатор собеседника.
        /// </summary>
        private int TalkerId
        {
            get; set;
        }

        /// <summary>
        /// Мы начали диалог.
        /// </summary>
        private bool NewDialog
        {
            // True when a talker is known but no dialog id has been assigned.
            get { return TalkerId > 0 && DialogId <= 0; }
        }

        #endregion

        /// <summary>
        /// Read from the player profile on every access rather than cached.
        /// </summary>
        private int MyId
        {
            get { return _playerProfile.PlayerInfo.UserId; }
        }

        #endregion
    }
}
