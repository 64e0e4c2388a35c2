namespace Locations
{
    /// <summary>
    /// The side a location unit stands on; Attack is another name of Attacker. A JumpTrigger unit
    /// plays no sound (AudioLocationComponent).
    /// </summary>
    public enum UnitActorType
    {
        None,
        Attacker,
        Defenser,
        Attack = Attacker,
        JumpTrigger = 3,
    }
}
