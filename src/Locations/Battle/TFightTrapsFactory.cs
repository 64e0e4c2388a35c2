/*
 * Creates the trap class that matches the building's DefType and throws on any other type. The new
 * trap receives its dependencies from the fight context and gets its view id from
 * GetNextLocationId. Only after that is it registered through AddAtNextLocationId.
 */
using System;
using Injection;

namespace Locations.Battle {
    public class TFightTrapsFactory {
        [Inject] FightContext _fightContext;

        public TFightTrapsFactory() {}

        public TFightTrapBase Instantiate(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo) {
            TFightTrapBase LResult;
            switch (ABuildingInfo.DefType) {
                case TDefBuildingType.fbtBomb: LResult = new TFightTrapBomb(ABuildingInfo, AFightActors, AFightInfo); break;
                case TDefBuildingType.fbtBombWithMaxSize: LResult = new TFightTrapWithMaxSize(ABuildingInfo, AFightActors, AFightInfo); break;
                default:
                    throw new Exception("TFightTrapsFactory.CreateTrap: Invalid trap type. Type = " + ABuildingInfo.DefType);
            }
            _fightContext.Inject(LResult);
            LResult.InitializeView(AFightActors.ActorsObjectId.GetNextLocationId());
            AFightActors.ActorsObjectId.AddAtNextLocationId(LResult);
            return LResult;
        }
    }
}
