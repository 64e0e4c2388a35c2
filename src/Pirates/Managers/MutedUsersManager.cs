/*
 * Tracks which chat users are muted and until when. Parse loads the server's list and the mute
 * period, AddMuteUser starts or restarts a mute from the current time, and IsMutedUser compares
 * the stored expiry with the current time, removing expired entries when they are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Locations.Logics;
using Managers;
using Net;
using Utilities;

namespace Pirates.Managers
{
    public class MutedUsersManager : Manager
    {
        private List<ChatMutedUserSummary> _mutedUsers;
        private int _totalTime;

        private readonly OneListener<int> _onAdd = new OneListener<int>();
        public event System.Action<int> OnAdd
        {
            add { _onAdd.Add(value); }
            remove { _onAdd.Remove(value); }
        }

        public MutedUsersManager()
        {
            _mutedUsers = new List<ChatMutedUserSummary>();
        }

        public void Parse(MutedUsersSummary data)
        {
            // _totalTime is mutePeriod multiplied by 60; e.g. mutePeriod 5 gives 300, which
            // AddMuteUser adds to the current time.
            _totalTime = data.mutePeriod * 60;
            _mutedUsers = data.users.ToList();
            int now = (int)TimeManager.unscaledTime;
            // Each remainingTime is turned from a value relative to now into an absolute expiry;
            // e.g. 120 at time 1000 becomes 1120.
            foreach (ChatMutedUserSummary user in _mutedUsers)
                user.remainingTime += now;
        }

        public void AddMuteUser(int userId)
        {
            ChatMutedUserSummary item = _mutedUsers.Find(mutedUser => mutedUser.id == userId);
            if (item != null)
            {
                // Muting a user who is already listed restarts the full period instead of adding a
                // second entry.
                item.remainingTime = _totalTime + (int)TimeManager.unscaledTime;
            }
            else
            {
                item = new ChatMutedUserSummary();
                item.id = userId;
                item.remainingTime = _totalTime + (int)TimeManager.unscaledTime;
                _mutedUsers.Add(item);
            }

            _onAdd.Invoke(userId);
        }

        public bool IsMutedUser(int userId)
        {
            ChatMutedUserSummary item = _mutedUsers.Find(mutedUser => mutedUser.id == userId);
            if (item != null)
            {
                var time = item.remainingTime - (int) TimeManager.unscaledTime;
                // At time 1120, an expiry of 1120 gives 0, so the user counts as unmuted and is
                // removed.
                if (time <= 0)
                {
                    _mutedUsers.Remove(item);
                    return false;
                }
                else
                    return true;
            }
            return false;
        }

        public void Reset()
        {
            // The null check covers the state after Dispose, which sets the list to null.
            if (_mutedUsers != null)
            {
                _mutedUsers.Clear();
                // Setting Capacity to 0 also releases the list's backing storage.
                _mutedUsers.Capacity = 0;
            }
        }

        public override void Dispose()
        {
            _mutedUsers = null;
            _totalTime = 0;
        }
    }
}
