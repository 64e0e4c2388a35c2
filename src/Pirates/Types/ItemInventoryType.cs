/*
 * Names the five inventory categories as string constants and maps each one to a shorter key
 * through GetLocalizationKey.
 */
using System.Collections.Generic;

namespace Pirates.Types
{
    public class ItemInventoryType
    {
        public const string ITEMS_CHESTS = "items_chests";
        public const string ITEMS_RESOURCES = "items_resources";
        public const string ITEMS_ACCELERATION = "items_acceleration";
        public const string ITEMS_ARMY = "items_army";
        public const string ITEMS_OTHER = "items_other";

        private static Dictionary<string, int> _count;

        /// <summary>
        /// The returned key can differ from the category code; for example, ITEMS_ARMY gives
        /// military rather than army. Any other string, null included, falls to default and yields
        /// null, so callers must handle a null key.
        /// </summary>
        public static string GetLocalizationKey(string inventoryType)
        {
            switch (inventoryType)
            {
                case ITEMS_CHESTS:
                    return "chests";
                case ITEMS_ARMY:
                    return "military";
                case ITEMS_ACCELERATION:
                    return "acceleration";
                case ITEMS_RESOURCES:
                    return "resource";
                case ITEMS_OTHER:
                    return "other";
                default:
                    return null;
            }
        }
    }
}
