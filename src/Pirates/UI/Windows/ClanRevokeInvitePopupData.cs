/*
 * Window data naming a clan by id, Gerb string and name; its only constructor requires all three
 * values.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanRevokeInvitePopupData : WindowData
    {
        public int ClanId;

        public string Gerb;
        
        public string ClanName;

        public ClanRevokeInvitePopupData(int clanId, string gerb, string clanName)
        {
            ClanId = clanId;

            Gerb = gerb;

            ClanName = clanName;
        }
    }
}
