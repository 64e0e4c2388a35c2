/*
 * Plain data for one deposit level: icon, prefab, and collection and production speeds.
 */
namespace Records 
{
    public class MapDespositLevelRecord
    {
        public string icon;
        public string prefab;
        public int collectSpeed;
        public int productionSpeed;
    }
}
