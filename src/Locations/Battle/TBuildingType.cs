namespace Locations.Battle
{
    /// <summary>
    /// A building record's type: the values are those of Pirates.Types.BuildingType (LocationBuilding casts its value to this enum).
    /// </summary>
    public enum TBuildingType
    {
        btCommandCenter = 0,
        btMarket = 2,
        btResourceMine = 3,
        btSupplyDepot = 4,
        btBuildersHut = 5,
        btMarquee = 6,
        btBarracks = 7,
        btClanCastle = 8,
        btDefense = 9,
        btBomb = 10,
        btWall = 11,
        btDecoration = 12,
        btObstacle = 13,
        btClanAttackHouse = 14,
        btArtefactStore = 15,
        btMapBomb = 16,
        btFlagpole = 17,
        btTrash = 18,
        btCraftHouse = 19,
        btHospital = 20,
        btArmyCamp = 21,
        btStashHouse = 22,
        btNew1 = 23,
        btNew2 = 24,
        btNew3 = 25,
        btNew4 = 26,
        btHeroHouse = 100500,
    }
}
