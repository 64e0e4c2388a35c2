/*
 * Clan rank codes from MEMBER at 1 up to LEADER at 4, with helpers mapping a rank to a text key
 * and deciding clan permissions.
 */
namespace Types
{
    /// <summary>
    /// ENUM for clan member statuses
    /// </summary>
    public class ClanMemberStatus
    {
        public const int MEMBER = 1;
        public const int ELDER = 2;
        public const int COLEADER = 3;
        public const int LEADER = 4;

        /// <summary>
        /// Returns null for any value outside 1 to 4, including 0.
        /// </summary>
        public static string GetStatusText(int type)
        {
            switch (type)
            {
                case LEADER:
                    return "clan_leader";
                case COLEADER:
                    return "clan_co_leader";
                case ELDER:
                    return "clan_elder";
                case MEMBER:
                    return "clan_member";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only LEADER and COLEADER pass. CanPurchaseInClanShop applies the same test, so changing
        /// one rule means changing both.
        /// </summary>
        public static bool CanEditClan(int status)
        {
            return status == LEADER || status == COLEADER;
        }

        public static bool CanPurchaseInClanShop(int status)
        {
            return status == LEADER || status == COLEADER;
        }
    }
}
