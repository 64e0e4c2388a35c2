/*
 * Passes a CompetitionCheckpointSummary unchanged to
 * CompetitionManager.CompetitionCheckpointUpdate.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Competition;
using UnityEngine;

namespace Pirates.Net.VIP
{
	/// <summary>
	/// The interfaces are written as global::Net because a plain Net inside Pirates.Net.VIP would
	/// resolve to Pirates.Net first.
	/// </summary>
	public class CompetitionCheckpointCommand : global::Net.INetCommand, global::Net.INetCommand<CompetitionCheckpointSummary>
	{
		[Injection.Inject]
		CompetitionManager _competitionManager;

		public CompetitionCheckpointCommand()
		{
		}

		public void Execute(CompetitionCheckpointSummary data)
		{
			_competitionManager.CompetitionCheckpointUpdate(data);
		}
	}
}
