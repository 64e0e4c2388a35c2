/*
 * Holds the news list received from the server and the number of unread items. AddNews replaces
 * the whole list and recounts unread items; ReadNew marks one item as read locally and tells the
 * server. Every assignment to UnreadCount fires ChangeUnread, and Change carries the live list.
 */
using System.Collections.Generic;
using System.Linq;
using Locations;
using Locations.Logics;
using Managers;
using Net;
using Pirates.Types;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
    public class NewsManager : Manager
    {
        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        public ServerRequestManager _serverRequestManager;

        private readonly OneListener<List<NewSummary>> _change = new OneListener<List<NewSummary>>();
        public event System.Action<List<NewSummary>> Change
        {
            add { _change.Add(value); }
            remove { _change.Remove(value); }
        }

        private readonly OneListener _changeUnread =new OneListener();
        public event System.Action ChangeUnread
        {
            add { _changeUnread.Add(value); }
            remove { _changeUnread.Remove(value); }
        }

        private List<NewSummary> _collection = new List<NewSummary>();
        private int _unread;

        private bool _isNewsGot = false;

        public void AddNews(NewSummary[] news)
        {
            // When the array is rejected here, the existing list and count stay unchanged.
            if (news.IsNullOrEmpty())
            {
                return;
            }

            _isNewsGot = true;
            // Dispose is used here to clear the old list and zero the count, so new data replaces
            // the old rather than being appended.
            Dispose();
            _collection.AddRange(news.ToList());
            
            // The count is set from the fresh list; e.g. 5 items with 2 read gives 3.
            UnreadCount = _collection.FindAll(item => !item.isRead).Count;

            _change.Invoke(_collection);
        }

        public void ReadNew(int id)
        {
            if (_collection.IsNullOrEmpty())
            {
                return;
            }
            
            var item = _collection.FirstOrDefault(news => news.id == id);
            if (item == null)
            {
                return;
            }

            // Already read items cause no request and no change to the count, so repeated calls
            // for the same id send only one readNews.
            if (!item.isRead)
            {
                _serverRequestManager.readNews(item.id);
                item.isRead = true;
                UnreadCount--;
            }
        }

        public int UnreadCount
        {
            get { return _unread; }
            // The event fires even when the value is unchanged.
            set
            {
                _unread = value;
                _changeUnread.Invoke();
            }
        }

        /// <summary>
        /// The live list is returned, not a copy, so callers see later replacements and read flags.
        /// </summary>
        public List<NewSummary> GetCollection()
        {
            return _collection;
        }

        public override void Dispose()
        {
            _unread = 0;
            _collection.Clear();
        }

        public void SendGetNewsRequest()
        {
            _serverRequestManager.getNews();
        }
    }
}
