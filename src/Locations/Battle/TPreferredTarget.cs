namespace Locations.Battle
{
    /// <summary>
    /// The target kind a unit record's searchPreferredTargets asks for; the same order as PathSearchers.PreferredTarget.
    /// </summary>
    public enum TPreferredTarget
    {
        ptNone,
        ptResources,
        ptDefense,
        ptWall,
    }
}
