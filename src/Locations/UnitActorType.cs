namespace Locations
{
    /// <summary>
    /// The side a location unit stands on; Attack is another name of Attacker.
    /// </summary>
    public enum UnitActorType
    {
        None,
        Attacker,
        Defenser,
        Attack = Attacker,
    }
}
