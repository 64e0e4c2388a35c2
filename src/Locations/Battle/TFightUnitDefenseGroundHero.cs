/*
 * Ground defending hero whose starting Count is its initial hp over its level's hitpoints, so a
 * damaged hero starts below 1.
 */
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightUnitDefenseGroundHero : FightUnitDefenseGround
    {
        public TFightUnitDefenseGroundHero(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
            // The cast requires unitInfo to be a FightHeroInfo. Multiplying by 1.0 keeps the
            // division fractional, so 750 of 1000 hp gives a Count of 0.75.
            Count = 1.0 * ((FightHeroInfo)unitInfo).InitialHp / FInfoLevel.hitpoints;
        }
    }
}
