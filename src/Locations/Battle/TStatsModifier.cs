namespace Locations.Battle
{
    /// <summary>
    /// A unit stat modifier; the values run from 0 without gaps, as StatsModifiersData indexes by them and a unit record's passiveSkillType names one.
    /// </summary>
    public enum TStatsModifier
    {
        smAttack,
        smDefense,
        smSpeed,
        smRageAttack,
        smRageSpeed,
        smSlow,
    }
}
