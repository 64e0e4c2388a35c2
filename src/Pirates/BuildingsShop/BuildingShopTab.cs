/*
 * Holds the string identifiers of the five building-shop tabs as constants.
 */
namespace Pirates.BuildingsShop
{
    public class BuildingShopTab
    {
        public const string RESOURCE = "buildings_resources";
        public const string ARMY = "buildings_army";
        public const string STRATEGIC = "buildings_strategic";
        public const string DEFENSE = "buildings_defense";
        public const string DECOR = "buildings_decor";
    }
}
