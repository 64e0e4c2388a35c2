namespace Locations
{
    /// <summary>
    /// The spell effects LocationSpellManager keeps a prefab and a pool for.
    /// </summary>
    public enum SpellType
    {
        BUILDINGS_INCREASE_DAMAGE,
        HEALING,
        RAGE,
        LIGHTNING,
    }
}
