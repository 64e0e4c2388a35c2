namespace Locations.Battle
{
    /// <summary>
    /// How a damage record deals its damage.
    /// </summary>
    public enum TDamageType
    {
        dtSingleTarget,
        dtSingleTargetShot,
        dtSplashUnitCoords,
        dtSplashFixedCoords,
        dtSplashFixedCoordsSelf,
    }
}
