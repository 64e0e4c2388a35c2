/*
 * Window data that carries a clan id; the parameterless constructor leaves it zero.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanInfoData : WindowData
    {
        public int ClanId;

        public ClanInfoData()
        {
        }

        public ClanInfoData(int clanId)
        {
            ClanId = clanId;
        }
    }
}
