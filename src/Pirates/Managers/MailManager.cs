using System;
using System.Collections.Generic;
using Context;
using Locations.Logics;
using Managers;
using MVC;
using Net.Summary;
using Pirates.Types;
using UnityEngine;
using Utilities;

namespace Pirates.Managers
{
    /// <summary>
    /// Holds the mail list and unread count. The list stays null until the first Add, so Collection
    /// can return null.
    /// </summary>
    public class MailManager : Manager
    {
        [Injection.Inject]
        private PlayerProfile _playerProfile;

        [Injection.Inject]
        public global::Net.ServerRequestManager _serverRequestManager;

        private List<MailSummary> _collection;

        private readonly OneListener<MailSummary> _onAdd = new OneListener<MailSummary>();
        public event System.Action<MailSummary> OnAdd
        {
            add { _onAdd.Add(value); }
            remove { _onAdd.Remove(value); }
        }

        private readonly OneListener _onChange = new OneListener();
        public event System.Action OnChange
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        private readonly OneListener<MailSummary> _onChainChange = new OneListener<MailSummary>();
        public event System.Action<MailSummary> OnChainChange
        {
            add { _onChainChange.Add(value); }
            remove { _onChainChange.Remove(value); }
        }

        private readonly OneListener _onReadChange = new OneListener();
        public event System.Action OnReadChange
        {
            add { _onReadChange.Add(value); }
            remove { _onReadChange.Remove(value); }
        }
        
        private readonly OneListener _onUpdate = new OneListener();
        public event System.Action OnUpdate
        {
            add { _onUpdate.Add(value); }
            remove { _onUpdate.Remove(value); }
        }

        private int _unread;

        public MailManager()
        {
            _collection = null;
            _unread = 0;
        }

        public override void Dispose()
        {
            _collection = null;
            _unread = 0;
        }

        public List<MailSummary> Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// The setter raises OnReadChange only when the value actually changes.
        /// </summary>
        public int Unread
        {
            get
            {
                return _unread;
            }
            set
            {
                if(_unread != value)
                {
                    _unread = value;
                    if (_onReadChange != null)
                        _onReadChange.Invoke();
                }
            }
        }

        /// <summary>
        /// A mail with a known id and the same time is a duplicate and is dropped. A different time
        /// replaces the entry and raises OnChainChange instead of OnAdd.
        /// </summary>
        public void Add(MailSummary mailSummary)
        {
            if (mailSummary == null)
                return;

            if (_collection == null)
                _collection = new List<MailSummary>();

            bool isChanged = false;
            MailSummary ms =  _collection.Find(item => item.id == mailSummary.id);
            if (ms != null)
            {
                // This compares against the stored time, which was shifted at insert, so an
                // incoming copy with an unchanged server time can still differ.
                if (ms.time == mailSummary.time)
                {
                    return;
                }
                else
                {
                    _collection.Remove(ms);
                    isChanged = true;
                }
            }

            // Stores time relative to local unscaled time. For example, 500 received at unscaled
            // time 120 is stored as 380. The incoming object is changed in place.
            mailSummary.time -= (int)TimeManager.unscaledTime;

            _collection.Add(mailSummary);
            if (isChanged)
            {
                if (_onChainChange != null)
                    _onChainChange.Invoke(mailSummary);
            }
            else
            {
                if (_onAdd != null)
                    _onAdd.Invoke(mailSummary);
            }
        }

        public void RemoveType(int type)
        {
            if (_collection == null)
                return;

            int count = _collection.Count;
            // Matches are collected first so the list is not changed while it is being searched.
            List<MailSummary> mails = _collection.FindAll(item => item.type == type);
            foreach (MailSummary mail in mails)
            {
                _collection.Remove(mail);
            }

            // OnChange is raised only if at least one mail was removed.
            if (count > _collection.Count && _onChange != null)
                _onChange.Invoke();
        }

        public void Remove(long id)
        {
            if (_collection == null)
                return;

            MailSummary mailSummary = _collection.Find(item => item.id == id);

            if (mailSummary != null)
            {
                var result = _collection.Remove(mailSummary);
                if (result && _onChange != null)
                    _onChange.Invoke();
            }
        }

        /// <summary>
        /// An empty or null batch still raises OnUpdate, so listeners waiting on a reply are not
        /// left hanging.
        /// </summary>
        public void UpdateMails(Mails data)
        {
            if (data == null || data.messages == null || data.messages.Length == 0)
            {
                if (_onUpdate != null)
                    _onUpdate.Invoke();
                return;
            }

            foreach (MailSummary message in data.messages)
            {
                Add(message);
            }

            // Unread is counted over the whole collection, not just this batch.
            int unread = 0;
            foreach (MailSummary mail in _collection)
            {
                bool isInvite = false;
                // Unread type 5 mail is not counted when it names this player as anotherUser, in
                // the player's own clan, while ClanStatus is 4.
                if (!mail.isRead && mail.type == MailType.CLAN_LEAD_MESSAGE)
                {
                    isInvite = mail.anotherUser != null &&
                    mail.anotherUser.clanInfo != null &&
                    mail.anotherUser.id == _playerProfile.PlayerInfo.UserId &&
                    _playerProfile.PlayerInfo.HasClan &&
                    mail.anotherUser.clanInfo.id == _playerProfile.PlayerInfo.ClanId &&
                    _playerProfile.PlayerInfo.ClanStatus == global::Types.ClanMemberStatus.LEADER;
                }

                if (!mail.isRead && !isInvite)
                    unread++;
            }
            Unread = unread;

            if (_onUpdate != null)
                _onUpdate.Invoke();
        }

        /// <summary>
        /// Throws if no mail has been added yet, because the collection is still null.
        /// </summary>
        public void ReadMails()
        {
            foreach (var mail in _collection)
            {
                mail.isRead = true;
            }

            _serverRequestManager.readMails();
            Unread = 0;
        }
    }
}
