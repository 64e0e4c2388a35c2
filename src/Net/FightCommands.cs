/*
 * Handles the network commands for battles. Start and end messages add an ActiveFight to
 * ActiveFightsManager or remove one from it. A fight-info record is turned into a battle location
 * summary for the defender, which LocationModel then loads. A fight-items message hands its result
 * items to the battle logic of the current location. FightInfoCommand and FightItemsCommand both
 * use the injected LocationModel.
 */
using Locations.Battle;
using Locations.Logics;
using Managers;
using Common.Data;
using Injection;
using Locations;
using Locations.Data;
using Net.Summary;
using Pirates.Records;

namespace Net
{
	public class FightEndedCommand : INetCommand<ActiveFight>
	{
		[Inject]
		private ActiveFightsManager _manager;

		public void Execute(ActiveFight data)
		{
			_manager.RemoveFight(data);
		}
	}
	
	public class FightInfoCommand : INetCommand<FightInfoRecord>
	{
		[Inject]
		private LocationModel _locationModel;

		public void Execute(FightInfoRecord data)
		{
			// The summary copies the defender template's width, height, offset and prefab, and the
			// defender player's profile, and is typed Battle and keyed by the fight id. A null
			// clanInfo gives a null clan entry, so the clan fields are never read.
			LocationSummary defenderInfo = new LocationSummary
			{
				bounds = new LocationBounds
				{
					width = data.defender.template.width,
					height = data.defender.template.height,
					offset = data.defender.template.offset
				},
				prefab = data.defender.template.prefab,
				type = LocationType.Battle,
				ownerInfo = new LocationOwnerInfo
				{
					id = data.defender.player.id,
					level = data.defender.player.level,
					clanInfo = data.defender.player.clanInfo != null ? new ClanInfoSummary
					{
						id = data.defender.player.clanInfo.id,
						name = data.defender.player.clanInfo.name,
						icon = data.defender.player.clanInfo.icon
					} : null,
					name = data.defender.player.name,
					rating = data.defender.player.rating,
					isPremium = data.defender.player.isPremium
				},
				fightId = data.id,
				ownerClanInfo = new LocationOwnerClanInfo()
			};

            // Once the location is loaded, the callback gives the whole fight record to that
            // location's LocationBattleLogic.
            _locationModel.Load(defenderInfo, true,
 				location =>
				{
					location.Get<LocationBattleLogic>().Load(data, 0f);
				}, false);
		}
	}

	public class FightItemsCommand : INetCommand<FightItemsSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		public void Execute(FightItemsSummary data)
		{
			Location location = _locationModel.Current;

			// Result items are dropped when Current does not test true or is not a Battle
			// location.
			if(location && location.Type == LocationType.Battle)
			{
				location.Get<LocationBattleLogic>().SetResultItems(data.items);
			}
		}
	}

	public class FightStartCommand : INetCommand<ActiveFight>
	{
		[Inject]
		private ActiveFightsManager _manager;

		public void Execute(ActiveFight data)
		{
			_manager.AddFight(data);
		}
	}
}
