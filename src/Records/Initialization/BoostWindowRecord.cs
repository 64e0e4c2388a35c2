/*
 * Data for a boost window: an id, display texts, an icon and the IdLevel entries it lists.
 */
using Common.Data;

namespace Records.Initialization
{
    public class BoostWindowRecord
    {
        public int id;
        public string name;
        public string description;
        public string icon;
        public IdLevel[] items;
    }
}
