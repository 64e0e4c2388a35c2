namespace Pirates.Managers
{
    /// <summary>
    /// What a bonus card is used for (its useType), as GetSpriteByNameUtilites.GetBonusBack draws
    /// it: any, attack, defence or tactics.
    /// </summary>
    public enum BonusUseType
    {
        Any = 0,
        Attack = 1,
        Defense = 2,
        Tactic = 3
    }
}
