namespace Locations.Battle
{
    /// <summary>
    /// How a fight is played: live, replayed from its actions, or a test run.
    /// </summary>
    public enum FightPlayType
    {
        RealTime,
        Replay,
        Test,
    }
}
