namespace Pirates.UI.BoostListWindow.Data
{
    /// <summary>
    /// The boost categories of the shop data (a boost group's name) that the boosts window shows,
    /// each named by the key that the window localizes it with.
    /// </summary>
    public static class BoostUICategory
    {
        public const string Attack = "attack";
        public const string Defence = "defence";
        public const string HeroExp = "hero_exp";
        public const string Marches = "marches";
        public const string ResProductionWood = "res_production_wood";
        public const string ResProductionFood = "res_production_food";
        public const string ResProductionOre = "res_production_ore";
        public const string ResProductionStone = "res_production_stone";
        public const string ResProductionGold = "res_production_gold";
        public const string UserCitySkin = "user_city_skin";
        public const string UnitCreationBuff = "unit_creation_buff";
        public const string BldngCreationBuff = "bldng_creation_buff";
        public const string ResearchesCreationBuff = "researches_creation_buff";
    }
}
