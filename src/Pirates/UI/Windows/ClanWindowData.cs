/*
 * Clan window data: the clan to show and the tab to open; ClanWindowMediator treats a ClanId of
 * zero as the player's own clan.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanWindowData : WindowData
    {
        public int ClanId;
        public ClanTabId TabId;

        public ClanWindowData()
        {
        }

        public ClanWindowData(int clanId)
        {
            ClanId = clanId;
        }

        public ClanWindowData(int clanId, ClanTabId tabId)
        {
            ClanId = clanId;
            TabId = tabId;
        }
    }
}
