/*
 * Builds the battle object for one building record and registers it with the fight. Non-defense
 * building types get a plain TFightBuilding, and defense buildings are picked by their defense
 * subtype, with four subtypes sharing the single-target class. Each new object then has its
 * injected fields filled from the fight context. It gets its view created with the next location
 * id, and is added to the actors' object-id table at that slot.
 */
using Injection;
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightBuildingsFactory
	{
		/// <summary>
		/// Filled by injection, so the factory itself must be injected before Instantiate is
		/// called.
		/// </summary>
		[Inject]
		private FightContext _fightContext;
		
		/// <summary>
		/// Создает экземпляр боевого сооружения или обороны
		/// </summary>
		/// <param name="ABuildingInfo">параметры экземпляра сооружения</param>
		/// <param name="AFightActors">Информация об участниках боя</param>
		public TFightBuildingBase Instantiate(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo)
		{
			TFightBuildingBase result = null;
			
			switch (ABuildingInfo.BuildingType) {
				case TBuildingType.btDefense:
					switch (ABuildingInfo.DefType) {
						case TDefBuildingType.fbtCannon:
							result = new TFightCanonDefenseBuilding(ABuildingInfo, AFightActors, AFightInfo);
							break;
						case TDefBuildingType.fbtWatchTower:
							result = new TFightWatchTowerDefenseBuilding(ABuildingInfo, AFightActors,  AFightInfo);
							break;
						// All four subtypes share one class, so what sets them apart is the
						// building data that class reads.
						case TDefBuildingType.fbtMortair:
						case TDefBuildingType.fbtFireTower:
						case TDefBuildingType.fbtAntiAir:
						case TDefBuildingType.fbtToxinThrower:
							result = new TFightDefenseSingleTargetBuilding(ABuildingInfo, AFightActors, AFightInfo);
							break;
						case TDefBuildingType.fbtBunker:
							result = new TFightDefenseSingleTargetHiddenBuilding(ABuildingInfo, AFightActors, AFightInfo);
							break;
						case TDefBuildingType.fbtTeslaOneTarget:
							result = new TFightDefenseSingleTargetIncDmgBuilding(ABuildingInfo, AFightActors, AFightInfo);
							break;
						case TDefBuildingType.fbtTeslaMultiTarget:
							result = new TFightDefenseMultiTargetBuilding(ABuildingInfo, AFightActors, AFightInfo);
							break;
					}
					break;
				default:
					result = new TFightBuilding(ABuildingInfo, AFightActors, AFightInfo);
					break;
			}
			// Injection runs before InitializeView so that fields read during view setup are
			// already set; the next location id is taken for the view and that slot is then filled
			// with the same object.
			_fightContext.Inject(result);
			result.InitializeView(AFightActors.ActorsObjectId.GetNextLocationId());
			AFightActors.ActorsObjectId.AddAtNextLocationId(result);
			
			return result;
		}
	}
}
