namespace Locations.Battle
{
    /// <summary>
    /// How a unit moves, as a unit record's moveType numbers it.
    /// </summary>
    public enum TMoveType
    {
        mtGround,
        mtAir,
    }
}
