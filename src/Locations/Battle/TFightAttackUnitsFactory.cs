/*
 * Creates attacking units from action records. It looks up the unit record by id and picks a
 * behavior class from the unit type. It then injects dependencies, binds the view, and registers
 * the unit at the next location id of the actors' object table.
 */
using Injection;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightAttackUnitsFactory
    {

        [Inject]
        private FightContext _fightContext;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        public TFightAttackUnitsFactory()
        {
        }

        public TFightUnitBase Instantiate(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo)
        {
            TFightUnitBase fightUnit = null;
            // The record is looked up by AActionInfo.id, and its type field chooses the class.
            UnitRecord type = _unitRecordMap.GetById(AActionInfo.id);
            // A type with no case leaves fightUnit null, and the InitializeView call below then
            // throws a NullReferenceException.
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
                    fightUnit = new TFightUnitAttackGroundDefault(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utBouncer:
                case UnitType.utSharkmen:
                case UnitType.utCrabmen:
                    fightUnit = new TFightUnitAttackGroundAura(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utReptile:
                    // Reptile attackers use the class whose CanSelectDefenseUnit always returns
                    // true.
                    fightUnit = new TFightUnitAttackGroundUnitsPreferred(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utKeeker:
                    // Keeker attackers are single-use: they remove themselves after their attack
                    // ends.
                    fightUnit = new TFightUnitAttackGroundWallBreaker(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utGroundHero:
                    fightUnit = new FightUnitAttackGroundHero(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utDragon:
                    fightUnit = new FightUnitAttackAirDefault(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utBalloon:
                    fightUnit = new TFightUnitAttackAirSpecTargets(AActionInfo, AFightActors, AFightInfo);
                    break;
                case UnitType.utAirHero:
                    fightUnit = new FightUnitAttackAirHero(AActionInfo, AFightActors, AFightInfo);
                    break;
            }
            // Injection must come first, because the base InitializeView reads the injected
            // mediator factory. The id passed to InitializeView comes from GetNextLocationId
            // before AddAtNextLocationId stores the unit.
            _fightContext.Inject(fightUnit);
            fightUnit.InitializeView(AFightActors.ActorsObjectId.GetNextLocationId());
            AFightActors.ActorsObjectId.AddAtNextLocationId(fightUnit);
            return fightUnit;
        }
    }
}
