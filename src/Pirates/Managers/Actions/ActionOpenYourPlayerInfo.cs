using Injection;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message: opens the player's own info window.
    /// </summary>
    public class ActionOpenYourPlayerInfo : ActionBase
    {
        [Inject]
        private PlayerProfile _playerProfile;

        public override bool Do()
        {
            AddAction(new ActionOpenPlayerInfo(_playerProfile.PlayerInfo.UserId));
            return true;
        }
    }
}
