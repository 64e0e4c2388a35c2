/*
 * Sets PlayerInfo.Rating from the payload's quantity field; the payload is read without a null
 * check.
 */
using Injection;
using Pirates;

namespace Net.User
{
    public class RatingCommand : INetCommand, INetCommand<Summary.User.RatingSummary>
    {
        [Inject]
        private PlayerProfile _playerProfile;

        public void Execute(Summary.User.RatingSummary data)
        {
            PlayerInfo info = _playerProfile.PlayerInfo;
            info.Rating = data.quantity;
        }
    }
}
