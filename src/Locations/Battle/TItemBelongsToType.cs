namespace Locations.Battle
{
    /// <summary>
    /// Where a defender's unit in a fight comes from: the pool, a building's garrison or a march. The ItemBelongsTo* names are the tutorial's names for the first two.
    /// </summary>
    public enum TItemBelongsToType
    {
        ibtPool,
        ibtGarrison,
        ibtMarch,
        ItemBelongsToPlayer = ibtPool,
        ItemBelongsToDefender = ibtGarrison,
    }
}
