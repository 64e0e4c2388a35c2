/*
 * Ground attacker with an aura. It applies its passive skill modifier to nearby ground units in
 * AttackUnits. Attack and defense modifiers are applied through ApplyImmediateBoosts, and speed
 * through ApplyStepBoosts. Each call applies the modifier only when the unit's passive skill type
 * is among those that call passes.
 */
using System.Collections;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class TFightUnitAttackGroundAura : TFightUnitAttackGroundDefault
    {
        public TFightUnitAttackGroundAura(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo) : base(AActionInfo, AFightActors, AFightInfo)
        {
        }

        protected void ApplyBoosts(TStatsModifier[] AStatsModifigers)
        {
            TStatsModifier type = (TStatsModifier)FInfo.passiveSkillType;
            // ArrayList.Contains boxes the enum values and compares them by value.
            if (new ArrayList(AStatsModifigers).Contains(type))
            {
                int passiveSkillRange = FInfo.passiveSkillRange;
                int passiveSkillParam = FInfo.passiveSkillParam;
                TFightUnits fAttackUnits = FFightActors.AttackUnits;
                // StartIndex through EndIndex, both inclusive; null slots are skipped.
                for (int i = fAttackUnits.StartIndex; i <= fAttackUnits.EndIndex; i++)
                {
                    TFightUnitBase tFightUnitBase = fAttackUnits[i];
                    // The rounded distance is compared to the skill range, so with range 4, units
                    // up to 4.49 away are boosted, and only ground units are affected.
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
