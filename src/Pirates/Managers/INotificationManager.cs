/*
 * Declares error and info notification calls taking a message string, local notification kinds,
 * and notification groups where ALL follows the eleven specific groups at value 11.
 */
namespace Pirates.Managers
{
    public interface INotificationManager
    {
        void NotifyError(string mesage);
        void NotifyInfo(string mesage);
        void NotifyInfoByText(string mesage);
    }

    public enum LocalNotificationType
    {
        TROOPS_COMPLETE,                
        SPELL_COMPLETE,                 
        LEND_COMPLETE,                  
        STORAGE_FULL,                   
    }

    public enum NotificationGroup
    {
        NIGHT,
        BUILDINGS,
        UNITS,
        CRAFT_THINGS,
        RESEARCH_KNOWLEDGE,
        QUEST,
        MARCHES_ON_MAP,
        VIP_STATUS,
        HERO_ENERGY,
        BOOST_AND_SHIELD,
        PLAYER_OFFLINE,
        ALL
    }
}
