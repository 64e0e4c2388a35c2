/*
 * Ground attacker that may switch to a nearby defending unit on every step, whatever its current
 * target.
 */
namespace Locations.Battle
{
    public class TFightUnitAttackGroundUnitsPreferred : TFightUnitAttackGround
    {
        public TFightUnitAttackGroundUnitsPreferred(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo) : base(AActionInfo, AFightActors, AFightInfo)
        {
        }

        /// <summary>
        /// This skips the base conditions, so a building or wall the unit is attacking can be
        /// replaced by a defender in range.
        /// </summary>
        public override bool CanSelectDefenseUnit()
        {
            return true;
        }
    }
}
