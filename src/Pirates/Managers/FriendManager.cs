/*
 * Holds the user's friend list on the client and notifies listeners when it changes. UpdateList
 * replaces the whole list from a server summary by passing each entry through Add, while Add and
 * Remove change single entries. OnUpdate fires on each change, and OnUpdateFriend carries the user
 * id of each added friend. GetFriends only sends the request, and after Dispose the list is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Managers;
using Injection;
using Net;
using Net.Summary;

namespace Pirates.Managers
{
    public class FriendManager : Manager
    {
        public event Action OnGetFromServer
        {
            add { _onGetFromServer.Add(value); }
            remove { _onGetFromServer.Remove(value); }
        }
        public event Action OnUpdate
        {
            add { _onUpdate.Add(value); }
            remove { _onUpdate.Remove(value); }
        }
        public event Action<int> OnUpdateFriend
        {
            add { _onUpdateFriend.Add(value); }
            remove { _onUpdateFriend.Remove(value); }
        }

        [Inject]
        public ServerRequestManager _serverRequestManager;
        private readonly OneListener _onGetFromServer = new OneListener();
        private readonly OneListener _onUpdate = new OneListener();
        private readonly OneListener<int> _onUpdateFriend = new OneListener<int>();

        //Все друзья, которые обнаружены
        private List<FriendSummary> _collection;

        public FriendManager()
        {
            _collection = new List<FriendSummary>();
        }

        public override void Dispose()
        {
            // After this, Collection returns null, and methods that read the list throw
            // NullReferenceException, except Add with a null summary and UpdateList with null or
            // empty data.
            _collection = null;
        }

        //Все друзья, которые обнаружены
        public List<FriendSummary> Collection { get { return _collection; } }

        /// <summary>
        /// Добавить друга
        /// </summary>
        /// <param name="friendSummary"></param>
        public void Add(FriendSummary friendSummary)
        {
            // A null entry is skipped silently. There is no duplicate check, so the same userId
            // can be listed twice, and GetById then returns the first match.
            if (friendSummary == null)
                return;

            _collection.Add(friendSummary);

            if (_onUpdate != null)
                _onUpdate.Invoke();

            if (_onUpdateFriend != null)
                _onUpdateFriend.Invoke(friendSummary.userId);
        }

        /// <summary>
        /// Удалить друга
        /// </summary>
        /// <param name="id">id друга</param>
        public void Remove(int id)
        {
            FriendSummary summary = _collection.Find(item => item.userId == id);
            if (summary != null)
            {
                // Only the first entry with the id is removed, and OnUpdateFriend is not raised
                // for removals.
                bool v = _collection.Remove(summary);

                if (v && _onUpdate != null)
                    _onUpdate.Invoke();
            }
        }

        /// <summary>
        /// Получить информацию о друге по id
        /// </summary>
        /// <param name="id">id друга</param>
        /// <returns></returns>
        public FriendSummary GetById(int id)
        {
            return _collection.FirstOrDefault(f => f.userId == id);
        }

        /// <summary>
        /// Проверяет, является ли пользователь другом игроку
        /// </summary>
        /// <param name="id">id друга</param>
        public bool Contains(int id)
        {
            return _collection.FirstOrDefault(f => f.userId == id) != null;
        }

        //Обновление списка друзей юзера
        public void UpdateList(FriendListSummary data)
        {
            // A null or empty friends array returns before the list is cleared, so the previous
            // list is kept rather than emptied.
            if (data == null || data.friends == null || data.friends.Length == 0)
                return;

            _collection.Clear();
            foreach (FriendSummary friend in data.friends)
            {
                // Each Add raises its own events, so three friends give three OnUpdateFriend calls
                // and four OnUpdate calls, counting the final call below.
                Add(friend);
            }

            if (_onUpdate != null)
                _onUpdate.Invoke();
        }

        //Запрос на получение друзей
        public void GetFriends()
        {
            _serverRequestManager.getFriends();
        }
    }
}
