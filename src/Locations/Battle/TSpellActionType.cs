namespace Locations.Battle
{
    /// <summary>
    /// The spell a spell action casts.
    /// </summary>
    public enum TSpellActionType
    {
        satHealingSpell,
        satRageSpell,
        satAttackFreeze,
        satTornado,
    }
}
