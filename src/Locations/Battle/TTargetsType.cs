namespace Locations.Battle
{
    /// <summary>
    /// What a defense or a unit can hit; 0 (ttAny) hits both ground and air.
    /// </summary>
    public enum TTargetsType
    {
        ttAny,
        ttGround,
        ttAir,
    }
}
