/*
 * Holds a base-under-attack flag and a unit count, set only inside the assembly.
 */
namespace Map
{
    public sealed class LocationGarrisonData : MapCampaignData
    {
        public LocationGarrisonData()
        {

        }

        public bool BaseIsUnderAttack { get; internal set; }
        public int CountUnits { get; internal set; }
    }
}
