/*
 * Receives a hero state change that carries an object id and a state number. A null payload
 * returns at once. Otherwise the handler fetches the LocationHeroLogic of the current location and
 * tests it for null and for Current.IsSelf.
 */
using Locations.Logics;
using Net.Summary;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Net
{
	public class HeroChangeStateCommand : INetCommand<HeroChangeStateSummary>
	{
		[Injection.Inject]
		private Locations.LocationModel _locationModel;

		public void Execute(HeroChangeStateSummary data)
		{
			if(data == null)
			{
				return;
			}

			LocationHeroLogic l = _locationModel.Current.Get<LocationHeroLogic>();
			if (l != null && _locationModel.Current.IsSelf)
			{
			}
		}
	}

	public class HeroChangeStateSummary
	{
		public int objectId;

		public int state;
	}
}
