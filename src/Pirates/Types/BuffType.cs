/*
 * Buff kinds numbered implicitly from None at zero; most effects come in pairs where an Ignore
 * member directly follows its base, e.g. DamageBuff 5 then DamageBuffIgnore 6.
 */
namespace Pirates.Types
{
    public enum BuffType
    {
        None,
        Speed,
        Cost,
        Capacity,
        Rate,
        DamageBuff,
        DamageBuffIgnore,
        DamageDebuff,
        DamageDebuffIgnore,
        HpBuff,
        HpBuffIgnore,
        HpDebuff,
        HpDebuffIgnore,
        ArmorBuff,
        ArmorBuffIgnore,
        ArmorDebuff,
        ArmorDebuffIgnore,
        PrefTargetsCoefBuff,
        CritDamage,
        CritDamageChance,
        EnergyLimit,
        SustainedHitsLimit,
        Experience,
        Time
    }
}
