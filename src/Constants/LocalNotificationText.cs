/*
 * Holds key strings for local notification texts: one for the app name and four prefixed push_.
 */
namespace Constants
{
    public class LocalNotificationText
    {
        public const string APP_NAME = "game_name";
        public const string PUSH_TROOPS = "push_troops";
        public const string PUSH_SPELLS = "push_spells";
        public const string PUSH_LEND = "push_lend";
        public const string PUSH_RES = "push_res";
    }
}
