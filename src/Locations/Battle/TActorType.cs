namespace Locations.Battle
{
    /// <summary>
    /// The kind of actor a fight object is.
    /// </summary>
    public enum TActorType
    {
        atNone,
        atAttackUnit,
        atDefenseUnit,
        atBuilding,
        atWall,
        atTrap,
        atSpell,
    }
}
