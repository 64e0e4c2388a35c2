/*
 * Holds two compile-time string constants whose values are sound and global, in lower case.
 */
namespace Types
{
    public class DesignationsType
    {
        public const string SOUND = "sound";
        public const string GLOBAL = "global";
    }
}
