/*
 * Builder kinds; BASE and Main alias MAIN, and Additional aliases BONUS.
 */
namespace Locations.Logics
{
    public enum LocationBuilderType
    {
        MAIN,
        BONUS,
        UNDEFINE,
        BASE = MAIN,
        Main = MAIN,
        Additional = BONUS,
    }
}
