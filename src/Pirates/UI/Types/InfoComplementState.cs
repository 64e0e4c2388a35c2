/*
 * Info states numbered implicitly: NONE 0, CREATE 1, USE 2, DRESSED 3.
 */
namespace Pirates.UI.Types
{
    public enum InfoComplementState
    {
        NONE,
        CREATE,
        USE,
        DRESSED
    }
}
