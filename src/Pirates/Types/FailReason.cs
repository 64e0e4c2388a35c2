/*
 * Defines eleven failure-reason codes as string constants, each value being its identifier in
 * lower case. Because they are const, their text is copied into callers at build time, and they
 * can serve as switch case labels.
 */
namespace Pirates.Types
{
    public class FailReason
    {
        public const string WITHOUT_CLAN = "without_clan";
        public const string SAME_CLAN = "same_clan";
        public const string DIFFERENT_CLAN = "different_clan";
        public const string ATTACKER_SHIED = "attacker_shied";
        public const string DEFENDER_SHIELD = "defender_shield";
        public const string OBJECT_MOVED = "object_moved";
        public const string OBJECT_REMOVED = "object_removed";
        public const string ASSAULT_UNAVAILABLE = "assault_unavailable";
        public const string ASSAULT_KICKED = "assault_kicked";
        public const string ASSULT_DISCARDED = "assult_discarded";
        public const string ASSAULT_ALREADY_STARTED = "assault_already_started";
    }
}
