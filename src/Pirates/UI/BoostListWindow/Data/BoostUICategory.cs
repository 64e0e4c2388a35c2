namespace Pirates.UI.BoostListWindow.Data
{
    /// <summary>
    /// The boost categories of the shop data (a boost group's name) that the boosts window shows,
    /// each named by the key that the window localizes it with (the UIText key where one stands).
    /// </summary>
    public static class BoostUICategory
    {
        public const string Attack = "attack";
        public const string Defence = "defence";
        public const string HeroExp = UIText.HeroExp;
        public const string Marches = UIText.Marches;
        public const string ResProductionWood = UIText.ResProductionWood;
        public const string ResProductionFood = UIText.ResProductionFood;
        public const string ResProductionOre = UIText.ResProductionOre;
        public const string ResProductionStone = UIText.ResProductionStone;
        public const string ResProductionGold = UIText.ResProductionGold;
        public const string UserCitySkin = UIText.UserCitySkin;
        public const string UnitCreationBuff = UIText.UnitCreationBuff;
        public const string BldngCreationBuff = UIText.BldngCreationBuff;
        public const string ResearchesCreationBuff = UIText.ResearchesCreationBuff;
    }
}
