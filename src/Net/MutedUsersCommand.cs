/*
 * Resets MutedUsersManager and then parses the new MutedUsersSummary into it, in that order. A
 * null summary leaves the manager untouched.
 */
using Net;
using UnityEngine;
using UnityEngine.UI;

namespace Net
{
    public class MutedUsersCommand : INetCommand, INetCommand<MutedUsersSummary>
    {
        [Injection.Inject]
        Pirates.Managers.MutedUsersManager _mutedUsersManager;

        public MutedUsersCommand()
        {
        }

        public void Execute(MutedUsersSummary data)
        {
            if (data == null)
            {
                return;
            }

            _mutedUsersManager.Reset();
            _mutedUsersManager.Parse(data);
        }
    }
}
