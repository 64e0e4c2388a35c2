/*
 * Flying defending hero. Its starting Count is its initial hp divided by its per-unit hitpoints at
 * its level: 600 hp of 1000 gives 0.6.
 */
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightUnitDefenseAirHero : TFightUnitDefenseAir
    {
        public TFightUnitDefenseAirHero(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
            // Multiplying by 1.0 forces floating-point division; integer division would turn
            // 600/1000 into 0.
            Count = 1.0 * ((FightHeroInfo)unitInfo).InitialHp / FInfoLevel.hitpoints;
        }
    }
}
