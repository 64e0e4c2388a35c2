/*
 * Says which competition object, competition and clan the clan members' points window is for; the
 * mediator uses CompetitionObjectId to key and request the clan statistics top.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public sealed class PointsClanMemberWindowData : WindowData
    {
        public readonly int CompetitionObjectId;
        public readonly int CompetitionId;
        public readonly int ClanId;

        public PointsClanMemberWindowData(int competitionObjectId, int competitionId, int clanId)
        {
            CompetitionObjectId = competitionObjectId;
            CompetitionId = competitionId;
            ClanId = clanId;
        }
    }
}
