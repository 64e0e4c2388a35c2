/*
 * Holds a VIP type, points and a remaining time; ToString formats all three after a "[VIPSummary]"
 * prefix.
 */
namespace Pirates.Net.VIP {
    public class VIPSummary {
        /// <summary>
        /// The global:: prefix picks the root Types namespace over Pirates.Types.
        /// </summary>
        public global::Types.VIPType type;
        public int points;
        public int remainingTime;

        public override string ToString() {
            return string.Format("[VIPSummary] {0}, {1}, {2}", type, points, remainingTime);
        }
    }
}
