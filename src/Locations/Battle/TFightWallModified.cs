/*
 * Wall subclass that overrides ActionsPerStep and AddDamage with empty bodies, which are as empty
 * as the inherited ones, so it behaves like TFightWall.
 */
using Locations.PathSearchers;

using Pirates.Records;
using UnityEngine;

namespace Locations.Battle
{
    public class TFightWallModified : TFightWall
    {
        public TFightWallModified(FightBuildingInfo ABaseBuilding, TFightActors AFightActors, TFightContext AFightInfo)
            : base(ABaseBuilding, AFightActors, AFightInfo)
        {
            ;
        }

        public override void ActionsPerStep()
        {
            ;
        }

        public override void AddDamage()
        {
            ;
        }
    }
}
