/*
 * Unit window states with explicit values, QUEUE_IS_EMPTY at 0 through NO_UNIT at 3.
 */
namespace Pirates.UI
{
    public enum CreateUnitWindowState
    {
        QUEUE_IS_EMPTY = 0,
        CREATE_HEAL_UNIT = 1,
        CREATE_IN_PROGRESS = 2,
        NO_UNIT = 3
    }
}
