/*
 * Unit ids with gaps: None 0, Fighter 1, Shooter 2, Fatso 3, then Berserk 5, Destroyer 8, Scout
 * 13.
 */
namespace Pirates.Types
{
    public enum UnitId
    {
        None,
        Fighter=1,
        Shooter,
        Fatso,
        Berserk=5,
        Destroyer=8,
        Scout=13
    }
}
