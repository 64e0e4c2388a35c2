/*
 * Caches user profile summaries by user id and raises UserProfileReceived with the id each time
 * Parse stores one. A later summary for the same id replaces the earlier one, and GetById returns
 * null for an id that was never parsed.
 */
using System;
using System.Collections.Generic;
using Pirates.Net.Summary;

namespace Pirates.Managers
{
    public sealed class UserProfileManager
    {
        public UserProfileManager() : base()
        {
            _usersMap = new Dictionary<int, UserProfileSummary>();
        }

        private readonly Dictionary<int, UserProfileSummary> _usersMap;
        private readonly OneListener<int> _userProfileReceivedListener = new OneListener<int>();
        public event Action<int> UserProfileReceived
        {
            add { _userProfileReceivedListener.Add(value); }
            remove { _userProfileReceivedListener.Remove(value); }
        }

        /// <summary>
        /// The summary's user must be present; its id is both the storage key and the value passed
        /// to listeners.
        /// </summary>
        public void Parse(UserProfileSummary data)
        {
            if (_usersMap.ContainsKey(data.user.id))
            {
                _usersMap.Remove(data.user.id);
            }
            _usersMap.Add(data.user.id, data);
            _userProfileReceivedListener.Invoke(data.user.id);
        }

        public UserProfileSummary GetById(int id)
        {
            return _usersMap.ContainsKey(id) ? _usersMap[id] : null;
        }

        public bool ContainsId(int id)
        {
            return _usersMap.ContainsKey(id);
        }
    }
}
