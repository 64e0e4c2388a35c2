/*
 * Plain data bundle of map content: decors, user visuals, NPCs, deposits, location skins and the
 * skinsPerCCLevel id list.
 */
namespace Records
{
    public class MapRecord
    {
        public MapDecorRecord[] decors;
        public MapUserRecord[] users;
        public MapNpcRecord[] npcs;
        public MapDepositRecord[] deposits;
        public MapLocationSkinRecord[] locationSkins;
        public int[] skinsPerCCLevel;
    }
}
