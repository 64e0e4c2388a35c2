/*
 * One reward tier: level, description, value and granted reward ids.
 */
namespace Records.Initialization {
    public class RewardLevelRecord {
        public int level;
        public string description;
        public int value;
        public int[] rewards;
    }
}
