namespace Pirates.Types
{
    /// <summary>
    /// Mail kinds as ints; values start at 1.
    /// </summary>
    public class MailType
    {
        /** Приглашение в клан */
        public const int CLAN_INVITATION = 1;

        /** Принятие в клан */
        public const int TAKE_IN_CLAN = 2;

        /** Исключение в клана */
        public const int EXCLUDE_FROM_CLAN = 3;

        /** Отказано в приеме в клан */
        public const int REJECTION_FROM_CLAN = 4;

        /** Сообщение от главы клана */
        public const int CLAN_LEAD_MESSAGE = 5;

        /** Изменение параметров клана */
        public const int CHANGE_CLAN_INFO = 6;
        
        /** Приглашение в друзья */
        public const int FRIEND_INVITATION = 7;

        /** Исключение из друзей */
        public const int EXCLUDE_FROM_FRIEND = 8;
        
        /** Сообщение от игрока */
        public const int PLAYER_MESSAGE = 9;

        /** Системное уведомление */
        public const int SYSTEM_MESSAGE = 10;
    }
}
