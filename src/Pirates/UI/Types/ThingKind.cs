/*
 * Item kinds where ALL is -1 and the slots run 0 to 10, so ALL lies outside the slot range.
 */
namespace Pirates.UI.Types
{
    public enum ThingKind
    {
        ALL = -1,
        WEAPON = 0,
        SHIELD = 1,
        GLOVES = 2,
        BELT = 3,
        RING = 4,
        COAT = 5,
        AMULET = 6,
        SLIPPERS = 7,
        BRACER = 8,
        ARMOUR = 9,
        HELMET = 10
    }
}
