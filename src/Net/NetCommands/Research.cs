/*
 * Turns research messages into calls on the current location's ResearchLogic. Cancel and finish
 * pass the building id; start passes the building id, research type, id and instant flag. Each
 * handler acts only when the current location reports Initialized, and otherwise ignores the
 * message.
 */
using Net.Summary;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using Locations;
using Locations.Logics;
using Pirates.Records;
using UnityEngine;

namespace Net.NetCommands
{
	public class ResearchCancelCommand : INetCommand<ResearchActionSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;
		public void Execute(ResearchActionSummary data)
		{
			Location l = _locationModel.Current;
            if (l.Initialized)
                l.Logics.Get<ResearchLogic>().Cancel(data.buildingId);
		}
	}
	public class ResearchFinishCommand : INetCommand<ResearchActionSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;
		public void Execute(ResearchActionSummary data)
		{
			Location l = _locationModel.Current;
			if (l.Initialized)
				l.Logics.Get<ResearchLogic>().Finish(data.buildingId);
		}
	}

	public class ResearchStartCommand : INetCommand<ResearchStartSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;
		public void Execute(ResearchStartSummary data)
		{
			Location current = _locationModel.Current;
			if (current.Initialized)
			{
				// The payload's numeric type is cast straight to the ResearchType enum.
				ResearchType rt = (ResearchType) data.type;
				current.Logics.Get<ResearchLogic>().Research(
					data.buildingId,
					rt,
					data.id,
					data.instant,
					0f);
			}
		}
	}
}
