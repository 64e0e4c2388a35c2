/*
 * Creates defending units from item info and landing info. It picks a behavior class by unit type,
 * injects dependencies, binds the view with the next location id, and registers the unit under
 * that id. The mapping differs from the attack side: reptiles get the plain ground defender, and
 * balloons and dragons share one air class.
 */
using Injection;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightDefenseUnitsFactory
    {
        [Inject]
        private FightContext _fightContext;

        [Inject]
        private UnitRecordMap _unitRecordMap;
        
        public TFightDefenseUnitsFactory()
        {
        }

        public TFightUnitBase Instantiate(FightItemInfo unitInfo, TFightActors AFightActors, 
            TDefenseUnitLandingInfo AUnitLandingInfo,TFightContext AFightInfo)
        {
            // A type with no case leaves fightUnit null, and the InitializeView call below then
            // throws a NullReferenceException.
            TFightUnitBase fightUnit = null;
            UnitRecord type = _unitRecordMap.GetById(unitInfo.Id);
            switch (type.type) 
            {
                case UnitType.utPirate:
                case UnitType.utArcher:
                case UnitType.utFatso:
                case UnitType.utGrenadier:
                case UnitType.utBerserker:
                case UnitType.utShaman:
                case UnitType.utGiant:
                case UnitType.utThief:
                case UnitType.utReptile:
                    fightUnit = new FightUnitDefenseGround(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
                case UnitType.utBouncer:
                case UnitType.utSharkmen:
                case UnitType.utCrabmen:
                    fightUnit = new FightUnitDefenseGroundAura(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
                case UnitType.utKeeker:
                    fightUnit = new FightUnitDefenseGroundWallBreaker(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
                case UnitType.utBalloon:
                case UnitType.utDragon:
                    // Balloons and dragons both use straight-line air pathing on defense.
                    fightUnit = new TFightUnitDefenseAir(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
                case UnitType.utGroundHero:
                    // Hero classes compute their starting Count from the hero's initial hp.
                    fightUnit = new TFightUnitDefenseGroundHero(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
                case UnitType.utAirHero:
                    fightUnit = new TFightUnitDefenseAirHero(unitInfo, AFightActors, AUnitLandingInfo, AFightInfo);
                    break;
            }
            // Inject before InitializeView, because the base implementation uses the injected
            // mediator factory.
            _fightContext.Inject(fightUnit);
            fightUnit.InitializeView(AFightActors.ActorsObjectId.GetNextLocationId());
            AFightActors.ActorsObjectId.AddAtNextLocationId(fightUnit);
            return fightUnit;
        }
    }
}
