/*
 * Passes a whole CompetitionsSummary to CompetitionManager.UpdateList. The class is sealed and
 * uses the implicit constructor.
 */
using Net;
using Net.Summary;
using Pirates.Managers;

namespace Net
{
    public sealed class CompetitionsCommand : INetCommand, INetCommand<CompetitionsSummary>
    {
        [Injection.Inject]
        private CompetitionManager _competitionManager;

        public void Execute(CompetitionsSummary data)
        {
            _competitionManager.UpdateList(data);
        }

    }
}
