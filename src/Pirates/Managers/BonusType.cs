/*
 * Bonus source kinds, Bns at -1 and Item to Vip at 0 to 5.
 */
namespace Pirates.Managers
{
    public enum BonusType
    {
        Bns = -1,
        Item = 0,
        Skill = 1,
        Researches = 2,
        Artifact = 3,
        Building = 4,
        Vip = 5,
    }
}
