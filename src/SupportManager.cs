using System;
using System.Collections;
using Common.Utilities;
using Injection;
using JsonFx;
using Locations;
using Managers;
using Net;
using Pirates.Managers;
using Tasks;
using UnityEngine;
using Logger = Common.Utilities.Logger;

/// <summary>
/// Client for the help-desk ticket service: sends questions and replies, reads tickets, rates
/// answers and polls the unread ticket count.
/// </summary>
public class SupportManager : Manager 
{
    #region Support Records

    [Serializable]
    public class SetMessageListRecord
    {
        public MessageStatus setMessageList;
    }

    [Serializable]
    public class SetMessageRecord
    {
        public MessageStatus setMessage;
    }

    [Serializable]
    public class GetMessageRecord
    {
        public int status;
        public System.Collections.Generic.List<UserMessage> messages;
    }

    [Serializable]
    public class GetMessageListRecord
    {
        public int status;
        public System.Collections.Generic.List<UserMessageList> messageList;
    }

    [Serializable]
    public class UnReadTiketCountRecord
    {
        public UnReadTiketCountStatus unReadTiketCount;
    }
    [Serializable]
    public class ReadTiketCountRecord
    {
        public MessageStatus readTicket;
    }
    [Serializable]
    public class MessageStatus
    {
        public int status;
    }

    [Serializable]
    public class UserMessage
    {
        public int id;
        public string from;
        public int time;
        public string message;
        public string type;
        public int estimate;
    }

    [Serializable]
    public class UserMessageList
    {
        public int id;
        public string title;
        public string state;
        public string type;
        public int count;
        public string viewer_id;
        public int createTime;
        public string firstName;
        public string lastName;
        public int social_id;
        public int stars;
    }

    [Serializable]
    public class UnReadTiketCountStatus
    {
        public int status;
        public int count;
    }
    [Serializable]
    public class EstimateMessageRecord
    {
        public MessageStatus estimateMessage;
    }
    private string SupportUrl = "http://support.example:80/";

    #endregion


    /// <summary>
    /// Raised only when UnreadCount actually changes.
    /// </summary>
    OneListener _change = new OneListener();

    public event System.Action Change
    {
        add { _change.Add(value); }
        remove { _change.Remove(value); }
    }


    //---------Variables------------
    private float _checkUnreadTicketsHideTime = 160f;
    /// <summary>
    /// Polling period in seconds, compared with _timer accumulated from DeltaTime.
    /// </summary>
    private float _checkUnreadTicketsShowTime = 60f;
    private float _checkUnreadTickets = 160f;

    [Inject]
    private LocationModel _locationModel;

    [Inject]
    private LocalizationManager _localizationManager;

    [Inject] 
    private INotificationManager _notificationManager;

    [Inject]
    private PlayerProfile _playerProfile;

    /// <summary>
    /// Seconds since the last unread count poll; reset to 0 each time a poll is issued.
    /// </summary>
    float _timer;

    /// <summary>
    /// Set while a ticket is being marked read so a poll cannot return a stale count during that
    /// request.
    /// </summary>
    bool _stopCheckTickets;

    [Inject]
    private ITaskScheduler _taskScheduler;

    //--responses---

    private SetMessageListRecord SetMessageList;
    private SetMessageRecord SetMessage;
    private GetMessageRecord GetMessage;
    private GetMessageListRecord GetMessageList;
    private UnReadTiketCountRecord UnReadTiketCount;
    private ReadTiketCountRecord ReadTiketCount;
    private EstimateMessageRecord EstimateMessage;

    [Inject]
    private NetConnection _netConnection;

    public int UnreadCount { get; private set; }

    protected override void Initialize()
    {
        // Polls once whenever a location loads, apart from the periodic timer.
        _locationModel.Loading += OnLocationLoaded;
        TICK += Update;
    }

    private void OnLocationLoaded(Location obj)
    {
        CheckUnReadTiketsCount();
    }

    private void Update()
    {
        _timer += DeltaTime;

        // With _checkUnreadTickets at 160, a poll goes out roughly every 160 seconds of frame
        // time.
        if (_timer > _checkUnreadTickets)
        {
            _timer = 0;
            CheckUnReadTiketsCount();
        }
    }

    #region Support API

    public void CheckUnReadTiketsCount()
    {
        // Skips polling until a valid, initialized current location exists, or while a read-ticket
        // request is pending.
        if (_locationModel.Current == null || _locationModel.IsValid == false || _locationModel.Current.Initialized == false || _stopCheckTickets)
            return;

        UnReadTiketCount_Request(UnReadTiketCount_Callback);
    }

    private void UnReadTiketCount_Callback(UnReadTiketCountRecord callbackRecord)
    {
        // Null means the request failed or the server reported an error that HasError already
        // showed.
        if (callbackRecord == null || callbackRecord.unReadTiketCount == null)
        {
            return;
        }
        // A status of 0 is treated as a failed response, and the count is left unchanged.
        if (callbackRecord.unReadTiketCount.status == 0)
        {
            Logger.LogError("[SupportManager][UnReadTiketCount_Callback] error status in server response");
            return;
        }
        int newCount = callbackRecord.unReadTiketCount.count;
        if (UnreadCount != newCount)
        {
            UnreadCount = newCount;
            _change.Invoke();
        }
    }

    public void SetMessageList_Request(FaqTypes answerType, string theme, string question,
        Action<SetMessageListRecord> callback)
    {
        string baseString = GetBaseValues("setMessageList.php?");
        // Theme and question are URL-escaped, and the numeric FaqTypes value is sent as type_id.
        string fullUrlDestination = baseString + "&type_id=" + (int) answerType + "&title=" + WWW.EscapeURL(theme) +
                                    "&message=" + WWW.EscapeURL(question);
        WWW www = new WWW(fullUrlDestination);
        www.threadPriority = ThreadPriority.Normal;

        _taskScheduler.Execute(SetMessageList_Response(www, callback), TaskThreadExecute.Main);
    }

    public void SetMessage_Request(int ticketId, string message,
        Action<SetMessageRecord> callback)
    {
        string baseString = GetBaseValues("setMessage.php?");
        // A null message is sent as an empty string so escaping does not receive null.
        string fullUrlDestination = baseString + "&id=" + ticketId + "&message=" + WWW.EscapeURL(message ?? string.Empty);
        WWW www = new WWW(fullUrlDestination);
        www.threadPriority = ThreadPriority.Normal;

        _taskScheduler.Execute(SetMessage_Response(www, callback), TaskThreadExecute.Main);
    }

    public void GetMessage_Request(int id, Action<GetMessageRecord> callback)
    {
        string baseString = GetBaseValues("getMessage.php?");
        string fullUrlDestination = baseString + "&id=" + id;
        WWW www = new WWW(fullUrlDestination);
        www.threadPriority = ThreadPriority.Normal;

        _taskScheduler.Execute(GetMessage_Response(www, callback), TaskThreadExecute.Main);
    }

    public void GetMessageList_Request(Action<GetMessageListRecord> callback)
    {
        var urlString = GetBaseValues("getMessageList.php?");
        // Passes the URL, not a WWW, so the request starts inside the coroutine after one frame.
        _taskScheduler.Execute(GetMessageList_Response(urlString, callback), TaskThreadExecute.Main);
    }

    public void UnReadTiketCount_Request(Action<UnReadTiketCountRecord> callback)
    {
        var baseString = GetBaseValues("unReadTiketCount.php?");
        WWW www = new WWW(baseString);
        www.threadPriority = ThreadPriority.Low;

        _taskScheduler.Execute(UnreadTicketCount_Response(www, callback), TaskThreadExecute.Main);
    }

    public void ReadTicket_Request(int ticketId, Action<ReadTiketCountRecord> callback)
    {
        var baseString = GetBaseValues("readTicket.php?");
        var urlDestination = baseString + "&id=" + ticketId;
        // Pauses unread polling until ReadTicket_Response re-enables it and polls again.
        _stopCheckTickets = true;
        WWW www = new WWW(urlDestination);
        www.threadPriority = ThreadPriority.Low;

        _taskScheduler.Execute(ReadTicket_Response(www, callback), TaskThreadExecute.Main);
    }

    public void EstimateMessage_Request(int messageId, int estimate, Action<EstimateMessageRecord> callback)
    {
        var baseString = GetBaseValues("estimateMessage.php?");
        string fullUrlDestination = baseString + "&id=" + messageId + "&estimate=" + estimate;
        WWW www = new WWW(fullUrlDestination);
        www.threadPriority = ThreadPriority.Low;

        _taskScheduler.Execute(EstimateMessage_Response(www, callback), TaskThreadExecute.Main);
    }

    #endregion

    #region Support Store corotines

    IEnumerator SetMessageList_Response(WWW www, Action<SetMessageListRecord> callback)
    {
        while (www.isDone == false)
            yield return null;

        // On a transport error the callback is never invoked, so callers must not wait on it to
        // proceed.
        if (String.IsNullOrEmpty(www.error))
        {
            // Deserialized records are also kept in fields, and a server error yields a null
            // callback argument.
            SetMessageList = HasError(www.text) ? null : JsonReader.Deserialize<SetMessageListRecord>(www.text);
            if (callback != null) callback(SetMessageList);
        }
        else
        {
            Logger.LogError("[Support Manager] WWW Error: " + www.error);
        }
    }

    IEnumerator SetMessage_Response(WWW www, Action<SetMessageRecord> callback)
    {
        while (www.isDone == false)
            yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            SetMessage = HasError(www.text) ? null : JsonReader.Deserialize<SetMessageRecord>(www.text);
            if (callback != null) callback(SetMessage);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
    }

    IEnumerator GetMessage_Response(WWW www, Action<GetMessageRecord> callback)
    {
        while (www.isDone == false)
            yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            GetMessage = HasError(www.text) ? null : JsonReader.Deserialize<GetMessageRecord>(www.text);
            if (callback != null) callback(GetMessage);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
    }

    IEnumerator GetMessageList_Response(string getUrlString, Action<GetMessageListRecord> callback)
    {
        // Waits one frame before creating the request.
        yield return null;

        WWW www = new WWW(getUrlString);
        www.threadPriority = ThreadPriority.Low;

        while (www.isDone == false)
            yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            GetMessageList = HasError(www.text) ? null : JsonReader.Deserialize<GetMessageListRecord>(www.text);
            if (callback != null) callback(GetMessageList);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
    }

    IEnumerator UnreadTicketCount_Response(WWW www, Action<UnReadTiketCountRecord> callback)
    {
        while (www.isDone == false)
            yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            UnReadTiketCount = HasError(www.text) ? null : JsonReader.Deserialize<UnReadTiketCountRecord>(www.text);
            if (callback != null) callback(UnReadTiketCount);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
    }

    IEnumerator ReadTicket_Response(WWW www, Action<ReadTiketCountRecord> callback)
    {
        while (www.isDone == false)
            yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            ReadTiketCount = HasError(www.text) ? null : JsonReader.Deserialize<ReadTiketCountRecord>(www.text);
            if (callback != null) callback(ReadTiketCount);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
        // Runs on both success and error, so polling always resumes and the unread count refreshes
        // after reading.
        _stopCheckTickets = false;
        CheckUnReadTiketsCount();
    }

    IEnumerator EstimateMessage_Response(WWW www, Action<EstimateMessageRecord> callback)
    {
        while (www.isDone == false)
           yield return null;

        if (String.IsNullOrEmpty(www.error))
        {
            Logger.Log("WWW Ok!: data " + www.data + " text " + www.text);
            EstimateMessage = HasError(www.text) ? null : JsonReader.Deserialize<EstimateMessageRecord>(www.text);
            if (callback != null) callback(EstimateMessage);
        }
        else
        {
            Logger.Log("[SupportManager][ReadTicket_Response] WWW Error: " + www.error);
        }
    }

    #endregion

    #region support Tools

    /// <summary>
    /// Builds the shared query string with player identity, server key, platform and client details
    /// for every support call.
    /// </summary>
    private string GetBaseValues(string page)
    {
        NetConnection connection = _netConnection;
        string viewerId = connection.IsDeveloperConnect ? connection.DeveloperId : _playerProfile.DeviceInfo.ViewerId;

        // Returns an empty string when profile data is missing, so page and parameters are not
        // prefixed with the support server URL.
        if (_playerProfile == null || _playerProfile.ServerData == null || _playerProfile.DeviceInfo == null)
            return string.Empty;

        return _playerProfile.ServerData.SupportServerUrl + page + "viewer_id=" + _playerProfile.PlayerInfo.UserId + "&server_key=" + _playerProfile.ServerData.ServerKey +
               "&social_id=" + _playerProfile.DeviceInfo.ClientPlatform + "&game_id=" + _playerProfile.ServerData.SupportGameId +
               "&user_id=" + _playerProfile.PlayerInfo.UserId + "&firstName=" + WWW.EscapeURL(_playerProfile.PlayerInfo.UserName) +
               "&lastName=" + _playerProfile.PlayerInfo.LastName + "&isDonator=" + _playerProfile.PlayerInfo.IsDepositor +
               "&clientVersion=" + _playerProfile.DeviceInfo.ClientVersion + "&language=" + _playerProfile.PlayerInfo.Language + "&deviceName=" + _playerProfile.DeviceInfo.DeviceName;
    }

    /// <summary>
    /// Parses the reply as a JSON object; a reported error is localized and shown to the player,
    /// and true is returned.
    /// </summary>
    private bool HasError(string json)
    {
        object dataObject = JsonReader.Deserialize(json);
        // The cast assumes the top-level JSON value is an object.
        var dataDictionary = (System.Collections.Generic.IDictionary<string, object>)dataObject;
        var error = JsonPacket.Error(dataDictionary);
        if (error != null)
        {
            string errorString = _localizationManager.Get(Convert.ToString(error));
            _notificationManager.NotifyError(errorString);
            return true;
        }

        return false;
    }

    #endregion
}
