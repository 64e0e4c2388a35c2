/*
 * Abstract per-step hook for defender landing logic. TFightDefenseUnitsLandings calls it once per
 * step for each handler.
 */
namespace Locations.Battle
{
    public abstract class TFightDefenseUnitsLandingBase
    {
        public abstract void ActionPerStep();
    }
}
