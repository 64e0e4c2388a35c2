/*
 * Ranking filter by characteristic: none, attack, defence or resources.
 */
namespace Pirates.Managers
{
    public enum TopCharacteristicFilterType
    {
        None,
        Attack,
        Defence,
        Resources
    }
}
