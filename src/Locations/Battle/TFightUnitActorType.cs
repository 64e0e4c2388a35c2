namespace Locations.Battle
{
    /// <summary>
    /// The side a fight actor fights on.
    /// </summary>
    public enum TFightUnitActorType
    {
        None,
        Attack,
        Defense,
    }
}
