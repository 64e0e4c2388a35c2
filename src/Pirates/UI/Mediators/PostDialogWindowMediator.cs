/*
 * Runs a one-to-one message dialog window: it wires view clicks to sending text and opening player
 * info, and fills the view with the dialog's messages. ShowStart resolves the dialog id and talker
 * from the window data, builds the message list and subscribes to the post manager's ADD_MESSAGE,
 * which HideStart drops again. Incoming messages from the player or the current talker become
 * PostMessageEntity rows and are appended. The window data's dialog id is both read and written
 * back when a new message reveals which dialog the conversation belongs to.
 */
using System;
using System.Collections.Generic;
using Core;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net;
using Pirates.Net.Summary;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class PostDialogWindowMediator : LocalizedWindowMediator<PostDialogWindowView>
    {
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private global::Managers.ITimer _timer;
        [Inject]
        private global::Managers.ServerTimeManager _serverTimeManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private PostManager _postManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private global::Managers.ActionManager _actionManager;

        /// <summary>
        /// Hooks the view's send, input and avatar events; a missing Target is logged and nothing
        /// is subscribed.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            Target.SendButtonClick += SendButtonClick;
            Target.InputEdit += InputEdit;
            Target.AvatarClick += AvatarClick;
        }

        /// <summary>
        /// Removes the same three handlers Mediate added, so mediating the view again does not fire
        /// each handler twice.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            Target.SendButtonClick -= SendButtonClick;
            Target.InputEdit -= InputEdit;
            Target.AvatarClick -= AvatarClick;
        }

        /// <summary>
        /// Person on the other side of the dialog; rebuilt by UpdateTalker and used for sending,
        /// filtering and naming.
        /// </summary>
        private ShortPlayerInfo Talker { get; set; }
        /// <summary>
        /// Dialog id captured at the last ShowStart; 0 before the first show, and the key Entity
        /// uses to load messages.
        /// </summary>
        private long DialogId { get; set; }

        public override void ShowStart()
        {
            base.ShowStart();

            // Reload when the data has no dialog id (-1) or names a different dialog than the one
            // shown before. Example: last shown 5, now 7 gives true; a first show with 7 gives
            // false because DialogId is still 0; showing 7 again gives false. It must be computed
            // before DialogId is overwritten on the next line.
            bool isReload = DataDialogId == -1 || DialogId > 0 && DialogId != DataDialogId;
            DialogId = DataDialogId;

            // Talker has to be set before UpdateContent, because Entity asks GetNameById and
            // GetAvatarById for it.
            UpdateTalker();
            UpdateContent(isReload);

            Target.TitleLabel = _localizationManager.Get("mail_sms_one");
            Target.DefaultInputText = _localizationManager.Get("sms_text");
            Target.ButtonText = _localizationManager.Get(UIText.Send);

            // Subscribed on every show and removed in HideStart; a show without a matching hide
            // would add the handler twice.
            _postManager.ADD_MESSAGE += OnAddMessage;
        }

        public override void HideStart()
        {
            base.HideStart();

            _postManager.ADD_MESSAGE -= OnAddMessage;
        }

        private void UpdateTalker()
        {
            // A talker from the post manager is used only when a positive dialog id is known;
            // otherwise, or when it returns null, a talker is built from DataTalkerId with empty
            // name and icon. Talker is therefore never null after this runs.
            var dialog = DataDialogId > 0 ? _postManager.CurrentDialogTalker : null;
            Talker = new ShortPlayerInfo
            {
                id = dialog != null ? dialog.id : (int)DataTalkerId,
                name = dialog != null ? dialog.name : string.Empty,
                icon = dialog != null ? dialog.icon : string.Empty
            };
        }

        private void UpdateContent(bool reload)
        {
            Target.SetData(Entity, reload);
        }

        private void OnAddMessage(DialogueMessage message)
        {
            // Drops messages from anyone but the local player and the current talker; the player's
            // own messages pass whatever their dialog.
            if (message.from != MyId && message.from != Talker.id)
            {
                return;
            }

            // Writes the message's dialog id back to the window data, so a window opened by talker
            // id now gets a positive id and the following UpdateTalker reads CurrentDialogTalker.
            DataDialogId = message.dialogueId;
            UpdateTalker();
            // Built the same way as each row in Entity, so appended rows match loaded ones.
            Target.AddMessage(new PostMessageEntity
            {
                MessageId = message.messageId,
                UserId = message.from,
                Type = GetTypeById(message.from),
                Name = GetNameById(message.from),
                Avatar = GetAvatarById(message.from),
                Message = message.text,
                Date = _timeFormat.DateFormat2(message.time),
                Time = _timeFormat.DateFormat(message.time, "HH:mm")
            });

            // Called only after the row has been added, for the message's own dialog.
            _postManager.ReadDialog(message.dialogueId, false);
        }

        private void AvatarClick(int userId)
        {
            _actionManager.AddAction(
                new ActionOpenPlayerInfo(userId));
        }

        private void InputEdit()
        {
        }

        /// <summary>
        /// Sends the trimmed input to the talker and clears the field; input equal to the
        /// placeholder text or empty after trimming is ignored. Example: "  hi " is sent as "hi".
        /// </summary>
        private void SendButtonClick()
        {
            var text = Target.InputText.Trim();

            if (text == Target.DefaultInputText)
            {
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (text != string.Empty)
            {
                _postManager.SendMessage(text, Talker.id);
                Target.InputText = string.Empty;
            }
        }

        /// <summary>
        /// Builds the full row list for the dialog; empty when no dialog or no messages are found.
        /// </summary>
        private List<PostMessageEntity> Entity
        {
            get
            {
                var retVal = new List<PostMessageEntity>();
                List<DialogueMessage> messages = null;

                // Without a known dialog id the dialog is looked up by talker id; DataTalkerId is
                // -1 when the window data is of another type.
                if (DialogId <= 0)
                {
                    var dialog = _postManager.GetDialog(DataTalkerId);
                    if (dialog != null)
                    {
                        messages = _postManager.GetDialogMessages(dialog.id, true);
                    }
                }
                else
                {
                    messages = _postManager.GetDialogMessages(DialogId, true);
                }

                if (messages == null)
                {
                    return retVal;
                }

                foreach (var message in messages)
                {
                    retVal.Add(new PostMessageEntity
                    {
                        MessageId = message.messageId,
                        UserId = message.from,
                        Type = GetTypeById(message.from),
                        Name = GetNameById(message.from),
                        Avatar = GetAvatarById(message.from),
                        Message = message.text,
                        Date = _timeFormat.DateFormat2(message.time),
                        Time = _timeFormat.DateFormat(message.time, "HH:mm")
                    });
                }

                return retVal;
            }
        }

        /// <summary>
        /// Row type: 1 for the local player's messages, 0 for everyone else. Example: with MyId 42,
        /// a message from 42 gives 1 and one from 7 gives 0.
        /// </summary>
        private int GetTypeById(int id)
        {
            if (id == MyId)
            {
                return 1;
            }

            return 0;
        }

        private string GetNameById(int id)
        {
            if (id == MyId)
            {
                return _playerProfile.PlayerInfo.UserName;
            }

            // Any other sender is named after Talker, which ShowStart sets; the null check only
            // matters if this runs before that.
            return Talker != null ? Talker.name : string.Empty;
        }

        private AsyncSprite GetAvatarById(int id)
        {
            if (id == MyId)
            {
                return _spriteManager.GetSprite(_playerProfile.PlayerInfo.UserAvatar);
            }

            return Talker != null ? _spriteManager.GetSprite(Talker.icon) : null;
        }

        /// <summary>
        /// Dialog id stored in the window data; -1 if Data is not PostDialogWindowData, and setting
        /// it then does nothing.
        /// </summary>
        private long DataDialogId
        {
            get
            {
                var da = Data as PostDialogWindowData;
                return da != null ?
                        da.DialogId : -1;
            }

            set
            {
                var da = Data as PostDialogWindowData;
                if (da != null)
                {
                    da.DialogId = value;
                }
            }
        }

        private long DataTalkerId
        {
            get
            {
                var da = Data as PostDialogWindowData;
                return da != null ?
                        da.TalkerId : -1;
            }
        }

        /// <summary>
        /// Local player's user id, compared against each message's sender.
        /// </summary>
        private int MyId
        {
            get { return _playerProfile.PlayerInfo.UserId; }
        }
    }
}
