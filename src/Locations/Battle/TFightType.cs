namespace Locations.Battle
{
    /// <summary>
    /// The kind of fight a fightInfo describes.
    /// </summary>
    public enum TFightType
    {
        SingleAttack,
        AssaultAttack,
        ftTutorial,
        ftTutorialDefense,
    }
}
