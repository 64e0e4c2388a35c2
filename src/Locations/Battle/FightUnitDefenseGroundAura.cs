/*
 * Ground defender with an aura. It applies its passive skill modifier to nearby ground units in
 * AttackUnits. Attack and defense modifiers go out through ApplyImmediateBoosts, and speed goes
 * out through ApplyStepBoosts. Each call applies the modifier only when the unit's passive skill
 * type is in the set that call passes.
 */
using System.Collections;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class FightUnitDefenseGroundAura : FightUnitDefenseGround
    {
        public FightUnitDefenseGroundAura(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
        }

        protected void ApplyBoosts(TStatsModifier[] AStatsModifigers)
        {
            TStatsModifier type = (TStatsModifier)FInfo.passiveSkillType;
            // ArrayList.Contains compares the boxed enum values with Equals, so the match is by
            // value.
            if (new ArrayList(AStatsModifigers).Contains(type))
            {
                int passiveSkillRange = FInfo.passiveSkillRange;
                int passiveSkillParam = FInfo.passiveSkillParam;
                TFightUnits fAttackUnits = FFightActors.AttackUnits;
                // StartIndex and EndIndex are both inclusive, and null slots are skipped.
                for (int i = fAttackUnits.StartIndex; i <= fAttackUnits.EndIndex; i++)
                {
                    TFightUnitBase tFightUnitBase = fAttackUnits[i];
                    // The distance is rounded before the comparison. With passiveSkillRange 5, a
                    // unit 5.4 away gets the boost and one 5.6 away does not. Air units never get
                    // it.
                    if (tFightUnitBase != null && tFightUnitBase.MoveType == TMoveType.mtGround && MathHelper.Round((FCoords - tFightUnitBase.Coords).Length) <= passiveSkillRange)
                    {
                        tFightUnitBase.ApplyStatsModifier(type, passiveSkillParam);
                    }
                }
            }
        }

        public override void ApplyImmediateBoosts()
        {
            ApplyBoosts(new TStatsModifier[]
            {
                TStatsModifier.smAttack,
                TStatsModifier.smDefense
            });
        }

        public override void ApplyStepBoosts()
        {
            ApplyBoosts(new TStatsModifier[]
            {
                TStatsModifier.smSpeed
            });
        }
    }
}
