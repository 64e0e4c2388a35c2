namespace Locations.Battle
{
    /// <summary>
    /// The defense kind of a building record (defBuildingType); 1 is the cannon.
    /// </summary>
    public enum TDefBuildingType
    {
        fbtCannon = 1,
        fbtWatchTower,
        fbtMortair,
        fbtFireTower,
        fbtAntiAir,
        fbtToxinThrower,
        fbtBunker,
        fbtTeslaOneTarget,
        fbtTeslaMultiTarget,
        fbtBomb,
        fbtBombWithMaxSize,
    }
}
