/*
 * Wall type with no members of its own, so it behaves like TFightWallModified.
 */
namespace Locations.Battle
{
    public class TFightWallWithBomb : TFightWallModified
    {
        public TFightWallWithBomb(FightBuildingInfo ABaseBuilding, TFightActors AFightActors, TFightContext AFightInfo)
            : base(ABaseBuilding, AFightActors, AFightInfo)
        {
            ;
        }
    }
}
