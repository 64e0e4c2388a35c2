using System;
namespace Types
{
    /// <summary>
    /// Type of clan message board sender statuses
    /// </summary>
    public class ClanMessageType
    {
        /// <summary>
        /// Who may post on the clan board, from everyone down to the leader only.
        /// </summary>
        public const int All = 0;
        public const int LeadAndOfficiers = 1;
        public const int Leader = 2;
    }
}
