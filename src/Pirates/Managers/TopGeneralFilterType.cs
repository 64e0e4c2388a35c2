/*
 * Ranking scope filter: none, all, sector or region.
 */
namespace Pirates.Managers
{
    public enum TopGeneralFilterType
    {
        None,
        All,
        Sector,
        Region
    }
}
