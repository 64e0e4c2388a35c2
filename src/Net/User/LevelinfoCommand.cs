/*
 * Copies level and experience from the payload into the profile's PlayerInfo; neither the payload
 * nor PlayerInfo is null-checked.
 */
using Common.Utilities;
using UnityEngine;
using Injection;
using Pirates;

namespace Net.User
{
    public class LevelinfoCommand : INetCommand, INetCommand<Summary.User.LevelInfoSummary>
    {
        [Inject] 
        private PlayerProfile _playerProfile;

        public void Execute(Summary.User.LevelInfoSummary data)
        {
            PlayerInfo info = _playerProfile.PlayerInfo;
            info.Level = data.level;
            info.Experience = data.experience;
        }
    }
}
