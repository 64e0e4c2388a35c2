/*
 * Logs each received clan list summary, then converts its clans into records for the clan manager.
 */
using Injection;
using Net;
using Common.Utilities;
using Net.Summary;
using Pirates.Managers;

public class ClansListCommand : INetCommand<ClanListSummary>
{
    [Inject] private ClanManagerOld _clanManagerOld;

    public void Execute(ClanListSummary data)
    {
        Logger.Log("ClansListCommand, " + data);
        // Assignment replaces the previous list instead of appending to it.
        _clanManagerOld.ClanList = _clanManagerOld.SearchResultToClanRecords(data.clans);
    }
}
