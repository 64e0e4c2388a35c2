/*
 * Finds, across all locations, the battle whose Id matches a FightEnd summary and ends it with
 * that summary.
 */
using Net;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Net.Summary;

namespace Net
{
	public class FightEndCommand : INetCommand, INetCommand<FightEnd>
	{
		[Injection.Inject]
		LocationModel _locationModel;

		public FightEndCommand()
		{
		}

		public void Execute(FightEnd data)
		{
			// Only Battle-type locations are checked. The first match receives End and the loop
			// stops. If no battle matches, nothing happens.
			foreach (Location location in _locationModel.Collection)
			{
				if (location.Type == LocationType.Battle)
				{
					LocationBattleLogic battle = location.Get<LocationBattleLogic>();

					if (battle.Id == data.id)
					{
						battle.End(data);

						break;
					}
				}
			}
		}
	}
}
