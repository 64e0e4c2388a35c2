namespace Locations.Battle
{
    /// <summary>
    /// A player action in a fight, as the fight packets number it.
    /// </summary>
    public enum TUserActionType
    {
        uatNone,
        uatUnitLanding,
        uatSpellUsing,
        uatHeroLanding,
        uatSetHeroTarget,
        uatHeroLoot,
    }
}
