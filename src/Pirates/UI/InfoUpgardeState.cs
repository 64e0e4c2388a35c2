/*
 * Upgrade info states with explicit values from UNDERFANE at zero to BUILDING_MAX_LEVEL at five.
 */
namespace Pirates.UI
{
    public enum InfoUpgardeState
    {
        UNDERFANE           = 0,
        UPGRADE             = 1,
        UPGRADE_IN_PROGRESS = 2,
        CHANGE_TYPE_IN_PROGRESS = 3,
        CANT_UPGRADE        = 4,
        BUILDING_MAX_LEVEL  = 5
    }
}
