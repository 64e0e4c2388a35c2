/*
 * Selects a ranking of players or of clans.
 */
namespace Pirates.Managers
{
    public enum TopPlayersType
    {
        Players,
        Clans
    }
}
