namespace Locations.Battle
{
    /// <summary>
    /// The state of a fight; IN_PROGRESS is the name the location logics use for Active.
    /// </summary>
    public enum FightState
    {
        Active,
        Paused,
        Ended,
        IN_PROGRESS = Active,
    }
}
