namespace Pirates.Managers
{
    using Constants;
    using MVC;
    using Injection;
    using Managers.Actions;
    using Locations;
    using Net;
    using global::Net;
    using Net.Summary;
    using UI;
    using UI.WindowsData;
    using UnityEngine;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Managers;
    using global::Managers;

    public class PostManager : Manager
    {
        public event Action CHANGE_UNREAD_REPORTS
        {
            add { this._onChangeUnreadReports.Add(value); }
            remove { this._onChangeUnreadReports.Remove(value); }
        }
        public event Action CHANGE_UNREAD_DIALOGS
        {
            add { this._onChangeUnreadDialogues.Add(value); }
            remove { this._onChangeUnreadDialogues.Remove(value); }
        }

        public event Action CHANGE_UNREAD_SYSTEM
        {
            add { this._onChangeUnreadSystem.Add(value); }
            remove { this._onChangeUnreadSystem.Remove(value); }
        }

        public event Action CHANGE_REPORTS
        {
            add { this._onChangeReports.Add(value); }
            remove { this._onChangeReports.Remove(value); }
        }

        public event Action CHANGE_DIALOGS
        {
            add { this._onChangeDialogs.Add(value); }
            remove { this._onChangeDialogs.Remove(value); }
        }

        public event Action<long> DIALOG_CHANGED
        {
            add { this._onChangeDialog.Add(value); }
            remove { this._onChangeDialog.Remove(value); }
        }

        public event Action<long> CHANGE_MESSAGES
        {
            add { this._onChangeMessages.Add(value); }
            remove { this._onChangeMessages.Remove(value); }
        }

        public event Action CHANGE_SYSTEM_MESSAGES
        {
            add { this._onChangeSystemMessages.Add(value); }
            remove { this._onChangeSystemMessages.Remove(value); }
        }

        public event Action<MapActionReportSummary> ADD_REPORT
        {
            add { this._onAddReport.Add(value); }
            remove { this._onAddReport.Remove(value); }
        }

        public event Action<MapActionReportSummary> CHANGE_REPORT
        {
            add { this._onChangeReport.Add(value); }
            remove { this._onChangeReport.Remove(value); }
        }

        public event Action<Dialogue> ADD_DIALOG
        {
            add { this._onAddDialog.Add(value); }
            remove { this._onAddDialog.Remove(value); }
        }

        public event Action CHANGE_DIALOG_TALKER
        {
            add { this._onChangeTalker.Add(value); }
            remove { this._onChangeTalker.Remove(value); }
        }

        public event Action<DialogueMessage> ADD_MESSAGE
        {
            add { this._onAddMessage.Add(value); }
            remove { this._onAddMessage.Remove(value); }
        }

        public event Action<SystemMessage> ADD_SYSTEM_MESSAGE
        {
            add { this._onAddSystemMessage.Add(value); }
            remove { this._onAddSystemMessage.Remove(value); }
        }

        [Inject]
        public ServerRequest _serverRequest;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private ActionManager _actionManager;
        private ShortPlayerInfo _talker;
        private int _unreadDialogs;
        private int _unreadReports;
        private int _unreadSystemMessages;
        private readonly OneListener _onChangeUnreadReports = new OneListener();
        private readonly OneListener _onChangeUnreadDialogues = new OneListener();
        private readonly OneListener _onChangeUnreadSystem = new OneListener();
        private readonly OneListener _onChangeReports = new OneListener();
        private readonly OneListener _onChangeDialogs = new OneListener();
        private readonly OneListener<long> _onChangeDialog = new OneListener<long>();
        private readonly OneListener<long> _onChangeMessages = new OneListener<long>();
        private readonly OneListener _onChangeSystemMessages = new OneListener();
        private readonly OneListener<MapActionReportSummary> _onAddReport = new OneListener<MapActionReportSummary>();
        private readonly OneListener<MapActionReportSummary> _onChangeReport = new OneListener<MapActionReportSummary>();
        private readonly OneListener<Dialogue> _onAddDialog = new OneListener<Dialogue>();
        private readonly OneListener _onChangeTalker = new OneListener();
        private readonly OneListener<DialogueMessage> _onAddMessage = new OneListener<DialogueMessage>();
        private readonly OneListener<SystemMessage> _onAddSystemMessage = new OneListener<SystemMessage>();
        private Dictionary<long, MapActionReportSummary> _reportsDictionary = new Dictionary<long, MapActionReportSummary>();
        private List<MapActionReportSummary> _reports = new List<MapActionReportSummary>();

        private List<Dialogue> _dialogs = new List<Dialogue>();
        private Dictionary<long, List<DialogueMessage>> _messagesDictionary = new Dictionary<long, List<DialogueMessage>>();

        private List<SystemMessage> _system = new List<SystemMessage>();
        private Dictionary<long, SystemMessage> _systemDictionary = new Dictionary<long, SystemMessage>();

        public PostManager()
        {
            this.CurrentDialogTalker = new ShortPlayerInfo();
        }

        public override void Dispose()
        {
            this._reports.Clear();
            this._dialogs.Clear();
            this._system.Clear();
            this._reportsDictionary.Clear();
            this._messagesDictionary.Clear();
            this._systemDictionary.Clear();
            this._unreadDialogs              = 0;
            this._unreadReports              = 0;
            this._unreadSystemMessages       = 0;
        }

        public void UpdateReports(MapActionsReportsSummary data)
        {
            foreach (var item in data.items)
            {
                AddReport(item);
            }

            this._reports.Sort(SortById);
            this._onChangeReports.Invoke();
        }

        public void AddReport(MapActionReportSummary data, bool needInvoke = false, bool needSort = false)
        {
            var deltaTime = DateTime.Now - GameConstants.BeginTime;
            data.time = (int)deltaTime.TotalSeconds - data.time;
            if (this._reportsDictionary.ContainsKey(data.id))
            {
                MapActionReportSummary report;
                this._reportsDictionary.TryGetValue(data.id, out report);
                if (report != null)
                {
                    report.details = data.details;
                }

                this._onChangeReport.Invoke(data);
            }
            else
            {
                this._reports.Add(data);
                this._reportsDictionary.Add(data.id, data);
                if (!data.isRead)
                {
                    this.UnreadReports++;
                }

                if (needSort)
                {
                    this._reports.Sort(SortById);
                }

                if (needInvoke)
                {
                    this._onAddReport.Invoke(data);
                }
            }
        }

        public MapActionReportSummary GetReport(long id)
        {
            MapActionReportSummary data;
            this._reportsDictionary.TryGetValue(id, out data);
            return data;
        }

        public MapActionReportSummary GetReportByLogId(long logId)
        {
            foreach (var data in this._reports)
            {
                if (data.param == logId)
                {
                    return data;
                }
            }

            return null;
        }

        public void RemoveReports(List<long> data, bool invoke = true)
        {
            var unreadsBefore = this.UnreadReports;
            foreach (var item in data)
            {
                RemoveReport(item, false);
            }

            _serverRequest.mailDeleteReports(data.ToArray());

            if (invoke)
            {
                this._onChangeReports.Invoke();
                if (this.UnreadReports != unreadsBefore)
                {
                    this._onChangeUnreadReports.Invoke();
                }
            }
        }

        public void RemoveReport(long id, bool invoke = true)
        {
            var data = GetReport(id);
            if (data == null)
            {
                return;
            }

            var isUnread = false;
            if (!data.isRead)
            {
                this.UnreadReports--;
                isUnread = true;
            }

            this._reportsDictionary.Remove(id);
            this._reports.Remove(data);
            if (invoke)
            {
                this._onChangeReports.Invoke();
                if (isUnread)
                {
                    this._onChangeUnreadReports.Invoke();
                }
            }
        }

        public void OpenReport(long id, WindowId windowId, PathWindow pathWindow)
        {
            this._actionManager.AddAction(new ActionOpenReport(id, windowId, pathWindow));
            ReadReport(id, false);
        }

        public void ReadReport(long id, bool invoke = true)
        {
            var needSend = false;
            var report = GetReport(id);

            if (!report.isRead)
            {
                report.isRead = true;
                this.UnreadReports--;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadReports(new [] {id});
            }

            if (needSend && invoke)
            {
                this._onChangeReports.Invoke();
                this._onChangeUnreadReports.Invoke();
            }
        }

        public void ReadReports(List<long> data, bool invoke = true)
        {
            var needSend = false;

            var sendList = new List<long>();
            foreach (var report in this._reports)
            {
                if (!data.Contains(report.id) || report.isRead)
                {
                    continue;
                }

                report.isRead = true;
                this.UnreadReports--;
                needSend = true;
                sendList.Add(report.id);
            }

            if (needSend)
            {
                _serverRequest.mailReadReports(sendList.ToArray());
            }

            if (needSend && invoke)
            {
                this._onChangeReports.Invoke();
                this._onChangeUnreadReports.Invoke();
            }
        }

        public void ReadAllReports(bool invoke = true)
        {
            var needSend = false;

            var sendList = new List<long>();
            foreach (var report in this._reports)
            {
                if (report.isRead)
                {
                    continue;
                }

                sendList.Add(report.id);

                report.isRead = true;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadReports(sendList.ToArray());
                this.UnreadReports = 0;
            }

            if (needSend && invoke)
            {
                this._onChangeReports.Invoke();
                this._onChangeUnreadReports.Invoke();
            }
        }

        public int UnreadReports
        {
            get
            {
                return this._unreadReports;
            }
            set
            {
                if (this._unreadReports != value)
                {
                    this._unreadReports = value;
                    this._onChangeUnreadReports.Invoke();
                }
            }
        }

        public List<MapActionReportSummary> Reports
        {
            get
            {
                return this._reports;
            }
        }

        public void UpdateDialogs(Dialogues data)
        {
            foreach (var item in data.items)
            {
                AddDialog(item);
            }

            this._dialogs.Sort(SortByTime);
            this._onChangeDialogs.Invoke();
        }

        public void AddDialog(Dialogue data, bool needSort = false)
        {
            var deltaTime = DateTime.Now - GameConstants.BeginTime;
            data.time = (int)deltaTime.TotalSeconds - data.time;
            var indx = this._dialogs.FindIndex(x => x.id == data.id);
            if (indx == -1)
            {
                this._dialogs.Add(data);
                if (!data.isRead)
                {
                    this.UnreadDialogs++;
                }

                this._onAddDialog.Invoke(data);
            }
            else
            {
                AddOrUpdateDialog(data.id, data.text, data.time, data.isRead);
            }

            if (needSort)
            {
                this._dialogs.Sort(SortByTime);
            }
        }

        public void AddOrUpdateDialog(long id, string text, int time, bool isRead)
        {
            var data = GetDialog(id);
            if (data != null)
            {
                var needInvoke = false;
                if (data.text != text)
                {
                    data.text = text;
                    needInvoke = true;
                }

                if (data.time != time)
                {
                    data.time = time;
                    needInvoke = true;
                }

                if (data.isRead != isRead)
                {
                    data.isRead = isRead;
                    needInvoke = true;

                    if (!data.isRead)
                    {
                        this.UnreadDialogs++;
                        this._onChangeUnreadDialogues.Invoke();
                        this._onChangeDialogs.Invoke();
                    }
                }

                if (needInvoke)
                {
                    this._onChangeDialog.Invoke(id);
                }
            }
            else
            {
                this._dialogs.Add(new Dialogue()
                                {
                                    id = id,
                                    text = text,
                                    time = time,
                                    isRead = isRead,
                                    talker = this.CurrentDialogTalker
                                });
                if (!isRead)
                {
                    this.UnreadDialogs++;
                }

                this._onChangeUnreadDialogues.Invoke();
                this._onChangeDialogs.Invoke();
            }

            this._dialogs.Sort(SortByTime);
        }

        public Dialogue GetDialog(long id)
        {
            return this._dialogs.FirstOrDefault(x => x.id == id);
        }

        public void RemoveDialogs(List<long> data, bool invoke = true)
        {
            var unreadsBefore = this.UnreadDialogs;
            foreach (var item in data)
            {
                RemoveDialog(item, false);
            }

            _serverRequest.mailDeleteDialogues(data.ToArray());

            if (invoke)
            {
                this._onChangeDialogs.Invoke();
                if (this.UnreadDialogs != unreadsBefore)
                {
                    this._onChangeUnreadDialogues.Invoke();
                }
            }
        }

        public void RemoveDialog(long id, bool invoke = true)
        {
            var data = GetDialog(id);
            if (data == null)
            {
                return;
            }

            var isUnread = false;
            if (!data.isRead)
            {
                this.UnreadDialogs--;
                isUnread = true;
            }

            this._dialogs.Remove(data);
            if (invoke)
            {
                this._onChangeDialogs.Invoke();
                if (isUnread)
                {
                    this._onChangeUnreadDialogues.Invoke();
                }
            }
        }

        public long GetDialogId(ShortPlayerInfo talker)
        {
            return GetDialogId(talker.id);
        }

        public long GetDialogId(int talkerId)
        {
            foreach (var dialog in _dialogs)
            {
                if (dialog.talker.id == talkerId)
                {
                    return dialog.id;
                }
            }

            return -1;
        }

        public void OpenDialog(long id)
        {
            this._actionManager.AddAction(new ActionOpenDialog(id, new PathWindow(WindowId.POST, new PostWindowWindowData() { TabIndex = 1 }), -1));
            ReadDialog(id, false);
        }

        public void ReadDialog(long id, bool invoke = true)
        {
            var needSend = false;
            var dialog = GetDialog(id);

            if (!dialog.isRead)
            {
                dialog.isRead = true;
                this.UnreadDialogs--;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadDialogues(new [] {id});
            }

            if (needSend && invoke)
            {
                this._onChangeDialogs.Invoke();
                this._onChangeUnreadDialogues.Invoke();
            }
        }

        public void ReadDialogs(List<long> data, bool invoke = true)
        {
            var needSend = false;

            var sendList = new List<long>();
            foreach (var dialog in this._dialogs)
            {
                if (!data.Contains(dialog.id) || dialog.isRead)
                {
                    continue;
                }

                dialog.isRead = true;
                this.UnreadDialogs--;
                needSend = true;
                sendList.Add(dialog.id);
            }

            if (needSend)
            {
                _serverRequest.mailReadDialogues(sendList.ToArray());
            }

            if (needSend && invoke)
            {
                this._onChangeDialogs.Invoke();
                this._onChangeUnreadDialogues.Invoke();
            }
        }

        public void ReadAllDialogs(bool invoke = true)
        {
            var needSend = false;

            var sendList = new List<long>();
            foreach (var dialog in this._dialogs)
            {
                if (dialog.isRead)
                {
                    continue;
                }

                sendList.Add(dialog.id);

                dialog.isRead = true;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadDialogues(sendList.ToArray());
                this.UnreadDialogs = 0;
            }

            if (needSend && invoke)
            {
                this._onChangeDialogs.Invoke();
                this._onChangeUnreadDialogues.Invoke();
            }
        }

        public int UnreadDialogs
        {
            get
            {
                return this._unreadDialogs;
            }
            set
            {
                if (this._unreadDialogs != value)
                {
                    this._unreadDialogs = value;
                    this._onChangeUnreadDialogues.Invoke();
                }
            }
        }

        public ShortPlayerInfo CurrentDialogTalker
        {
            get
            {
                return this._talker;
            }
            set
            {
                if (this._talker != value)
                {
                    this._talker = value;
                    this._onChangeTalker.Invoke();
                }
            }
        }

        public List<Dialogue> Dialogs
        {
            get
            {
                return this._dialogs;
            }
        }

        public void UpdateDialogMessages(DialogueMessages data)
        {
            if (data == null || data.messages == null || data.talker == null)
            {
                Log.Exception(new ArgumentException());
                return;
            }

            var dialogId = GetDialogId(data.talker);
            if (dialogId == -1)
            {
                var firstMess = data.messages.FirstOrDefault();
                if (firstMess != null)
                {
                    dialogId = firstMess.dialogueId;
                }
            }

            this.CurrentDialogTalker = data.talker;

            foreach (var message in data.messages)
            {
                AddDialogMessage(dialogId, message);
            }

            this._onChangeMessages.Invoke(dialogId);
        }

        public void AddDialogMessage(long dialogId, DialogueMessage data, bool needInvoke = false, bool needSort = false)
        {
            var deltaTime = DateTime.Now - GameConstants.BeginTime;
            data.time = (int)deltaTime.TotalSeconds - data.time;
            var invoke = false;
            if (this._messagesDictionary.ContainsKey(dialogId))
            {
                List<DialogueMessage> messages;
                this._messagesDictionary.TryGetValue(dialogId, out messages);
                if (messages != null)
                {
                    var indx = messages.FindIndex(x => x.messageId == data.messageId);
                    if (indx == -1)
                    {
                        messages.Add(data);
                        invoke = true;
                    }
                }
            }
            else
            {
                var list = new List<DialogueMessage>() { data };
                this._messagesDictionary.Add(dialogId, list);
                invoke = true;
            }


            if (needInvoke && invoke)
            {
                var isRead = data.from == _playerProfile.PlayerInfo.UserId;
                AddOrUpdateDialog(data.dialogueId, data.text, data.time, isRead);
                this._onAddMessage.Invoke(data);
            }
        }

        public List<DialogueMessage> GetDialogMessages(long dialogId, bool needSort = true)
        {
            List<DialogueMessage> messages;
            this._messagesDictionary.TryGetValue(dialogId, out messages);
            if (messages != null && needSort)
            {
                messages.Sort(SortById);
            }

            return messages;
        }

        public DialogueMessage GetDialogMessage(int dialogId, int messageId)
        {
            var list = GetDialogMessages(dialogId, false);
            if (list != null)
            {
                return list.FirstOrDefault(x => x.messageId == messageId);
            }

            return null;
        }

        public void SendMessage(string text, int talkerId = -1)
        {
            var id = talkerId;
            if (id == -1)
            {
                var talker = this.CurrentDialogTalker;
                if (talker == null)
                {
                    return;
                }

                id = CurrentDialogTalker.id;
            }

            _serverRequest.mailSendMessage(id, text);
        }

        public void RemoveDialogMessage(int dialogId, int messageId)
        {
            var list = GetDialogMessages(dialogId, false);
            if (list != null)
            {
                var message = list.FirstOrDefault(x => x.messageId == messageId);
                if (message != null)
                {
                    list.Remove(message);
                    this._onChangeMessages.Invoke(dialogId);
                }
            }
        }

        public void UpdateSystemMessages(SystemMessages data)
        {
            foreach (var item in data.items)
            {
                AddSystemMessage(item);
            }

            this._system.Sort(SortById);
            this._onChangeSystemMessages.Invoke();
        }

        public void AddSystemMessage(SystemMessage data, bool needInvoke = false, bool needSort = false)
        {
            var deltaTime = DateTime.Now - GameConstants.BeginTime;
            data.time = (int)deltaTime.TotalSeconds - data.time;
            if (!this._systemDictionary.ContainsKey(data.id))
            {
                this._system.Add(data);
                this._systemDictionary.Add(data.id, data);
                if (!data.isRead)
                {
                    this.UnreadSystemMessages++;
                }

                if (needSort)
                {
                    this._system.Sort(SortById);
                }

                if (needInvoke)
                {
                    this._onAddSystemMessage.Invoke(data);
                }
            }
        }

        public SystemMessage GetSystemMessage(long id)
        {
            SystemMessage data;
            this._systemDictionary.TryGetValue(id, out data);
            return data;
        }

        public void RemoveSystemMessages(List<long> data, bool invoke = true)
        {
            var unreadsBefore = this.UnreadSystemMessages;
            foreach (var item in data)
            {
                RemoveSystemMessage(item, false);
            }

            _serverRequest.mailDeleteSystemMessages(data.ToArray());

            if (invoke)
            {
                this._onChangeSystemMessages.Invoke();
                if (this.UnreadSystemMessages != unreadsBefore)
                {
                    this._onChangeUnreadSystem.Invoke();
                }
            }
        }

        public void RemoveSystemMessage(long id, bool invoke = true)
        {
            var data = GetSystemMessage(id);
            RemoveSystemMessage(data, invoke);
        }

        public void RemoveSystemMessage(SystemMessage message, bool invoke = true)
        {
            if (message == null)
            {
                return;
            }

            var isUnread = false;
            if (!message.isRead)
            {
                this.UnreadSystemMessages--;
                isUnread = true;
            }

            this._systemDictionary.Remove(message.id);
            this._system.Remove(message);
            if (invoke)
            {
                this._onChangeSystemMessages.Invoke();
                if (isUnread)
                {
                    this._onChangeUnreadSystem.Invoke();
                }
            }
        }

        public void ReadSystemMessage(long id, bool invoke = true)
        {
            var needSend = false;
            var message = GetSystemMessage(id);

            if (!message.isRead)
            {
                message.isRead = true;
                this.UnreadSystemMessages--;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadSystemMessages(new [] {id});
            }

            if (needSend && invoke)
            {
                this._onChangeSystemMessages.Invoke();
                this._onChangeUnreadSystem.Invoke();
            }
        }

        public void ReadSystemMessages(List<long> data, bool invoke = true)
        {
            var needSend = false;

            var sendList = new List<long>();
            foreach (var message in this._system)
            {
                if (!data.Contains(message.id) || message.isRead)
                {
                    continue;
                }

                message.isRead = true;
                this.UnreadSystemMessages--;
                needSend = true;
                sendList.Add(message.id);
            }

            if (needSend)
            {
                _serverRequest.mailReadSystemMessages(sendList.ToArray());
            }

            if (needSend && invoke)
            {
                this._onChangeSystemMessages.Invoke();
                this._onChangeUnreadSystem.Invoke();
            }
        }

        public void ReadAllSystemMessages(bool invoke = true)
        {
            var needSend = false;
            var sendList = new List<long>();
            foreach (var message in this._system)
            {
                if (message.isRead)
                {
                    continue;
                }

                sendList.Add(message.id);
                message.isRead = true;
                needSend = true;
            }

            if (needSend)
            {
                _serverRequest.mailReadSystemMessages(sendList.ToArray());
                this.UnreadSystemMessages = 0;
            }

            if (needSend && invoke)
            {
                this._onChangeSystemMessages.Invoke();
                this._onChangeUnreadSystem.Invoke();
            }
        }

        public int UnreadSystemMessages
        {
            get
            {
                return this._unreadSystemMessages;
            }
            set
            {
                if (this._unreadSystemMessages != value)
                {
                    this._unreadSystemMessages = value;
                    this._onChangeUnreadSystem.Invoke();
                }
            }
        }

        public List<SystemMessage> SystemMessages
        {
            get
            {
                return this._system;
            }
        }
        #region SortById

        private int SortById(MapActionReportSummary a, MapActionReportSummary b)
        {
            return a.id > b.id ? -1 : 1;
        }

        private int SortByTime(Dialogue a, Dialogue b)
        {
            if (a.time == b.time)
            {
                return 0;
            }

            return a.time < b.time ? 1 : -1;
        }

        private int SortByTime(SystemMessage a, SystemMessage b)
        {
            if (a.time == b.time)
            {
                return 0;
            }

            return a.time < b.time ? 1 : -1;
        }

        private int SortById(Dialogue a, Dialogue b)
        {
            if (a.isRead && !b.isRead)
            {
                return -1;
            }

            if (!a.isRead && b.isRead)
            {
                return 1;
            }

            return a.id < b.id ? -1 : 1;
        }

        private int SortById(DialogueMessage a, DialogueMessage b)
        {
            return a.messageId < b.messageId ? -1 : 1;
        }

        private int SortById(SystemMessage a, SystemMessage b)
        {
            return a.id > b.id ? -1 : 1;
        }

        #endregion
    }
}
