/*
 * Read-only arguments for opening the player menu popup, read by PlayerMenuPopupMediator when it
 * builds the menu.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public sealed class PlayerMenuPopupData : WindowData
    {
        public readonly int UserId;

        public readonly string UserName;

        public readonly string Avatar;

        public readonly int ServerId;

        public readonly Point Coords;

        public readonly int ClanId;

        public readonly string ClanName;

        public readonly int ClanRank;

        /// <summary>
        /// Short form for a player with no known clan: ClanId -1 makes the mediator treat them as
        /// clanless, while Coords and ClanRank keep their default values.
        /// </summary>
        public PlayerMenuPopupData(int userId, string userName, string avatar, int serverId)
        {
            UserId = userId;
            UserName = userName;
            Avatar = avatar;
            ServerId = serverId;
            ClanName = null;
            ClanId = -1;
        }

        public PlayerMenuPopupData(int userId, string userName, string avatar, int serverId, Point coords, int clanId, string clanName, int clanRank)
        {
            UserId = userId;
            UserName = userName;
            Avatar = avatar;
            ServerId = serverId;
            Coords = coords;
            ClanId = clanId;
            ClanName = clanName;
            ClanRank = clanRank;
        }
    }
}
