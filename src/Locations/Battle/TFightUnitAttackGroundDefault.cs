/*
 * The plain ground attacker, which keeps all of TFightUnitAttackGround's target logic unchanged.
 */
namespace Locations.Battle
{
    public class TFightUnitAttackGroundDefault : TFightUnitAttackGround
    {
        public TFightUnitAttackGroundDefault(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo) : base(AActionInfo, AFightActors, AFightInfo)
        {
        }
    }
}
