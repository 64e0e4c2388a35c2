/*
 * Declares each local notification as a shared static descriptor made of a settings group, a
 * numeric id and a key string. The key is read back as MessageKey and localized to form the
 * notification text. Ids are banded by hundreds per area: 1xx buildings, 2xx units, 301 crafting,
 * 401 research, 5xx quests, 6xx map marches, 701 VIP, 801 hero energy, 9xx boosts and shield, and
 * 100x offline reminders. The id is what the platform schedules and cancels by, so a repeated id
 * would make one notification replace or cancel another. CancelAllNotification walks every public
 * static field here through reflection, so each such field must hold a
 * LocalNotificationProperties.
 */
namespace Pirates.Managers
{
    public class LocalNotificationIds
    {
        public static LocalNotificationProperties BUILDING_UPGRADE = new LocalNotificationProperties(NotificationGroup.BUILDINGS, 101, "push_bldng_updrade");
        public static LocalNotificationProperties BUILDING_CONSTRUCT = new LocalNotificationProperties(NotificationGroup.BUILDINGS, 102, "push_bldng_construction");
        public static LocalNotificationProperties BUILDING_CHANGE_TYPE = new LocalNotificationProperties(NotificationGroup.BUILDINGS, 103, "push_bldng_change_type");

        public static LocalNotificationProperties CREATE_TROOPS = new LocalNotificationProperties(NotificationGroup.UNITS, 201, "push_troops_training");
        public static LocalNotificationProperties HEAL_TROOPS = new LocalNotificationProperties(NotificationGroup.UNITS, 202, "push_troops_healing");
        public static LocalNotificationProperties CRAFT_THINGS = new LocalNotificationProperties(NotificationGroup.CRAFT_THINGS, 301, "push_troops_craft");

        public static LocalNotificationProperties RESEARCH_KNOWLEDGE = new LocalNotificationProperties(NotificationGroup.RESEARCH_KNOWLEDGE, 401, "push_research_upgraded");

        /// <summary>
        /// Quest entries: CheckQuestNotification picks 501, 502 or 503 from the quest type, and 504
        /// when the quest refresh timer comes first.
        /// </summary>
        public static LocalNotificationProperties SIMPLE_QUEST_COMPLETE = new LocalNotificationProperties(NotificationGroup.QUEST, 501, "push_simple_quest_completion");
        public static LocalNotificationProperties CLAN_QUEST_COMPLETE = new LocalNotificationProperties(NotificationGroup.QUEST, 502, "push_clan_quest_completion");
        public static LocalNotificationProperties VIP_QUEST_COMPLETE = new LocalNotificationProperties(NotificationGroup.QUEST, 503, "push_vip_quest_completion");
        public static LocalNotificationProperties QUEST_TIMER_UPDATE = new LocalNotificationProperties(NotificationGroup.QUEST, 504, "push_quests_refreshed");

        /// <summary>
        /// March entries share MARCHES_ON_MAP, so changing that group's setting reruns the march
        /// check. 601 and 602 split fights by auto-attack.
        /// </summary>
        public static LocalNotificationProperties ATTACK_MARCH_REACH_TARGET = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 601, "push_player_fight_started");
        public static LocalNotificationProperties ATTACK_MARCH_REACH_TARGET_FAST_FIGHT = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 602, "push_player_fast_fight_started");
        public static LocalNotificationProperties ESPIONAGE_REACH_TARGET = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 603, "push_player_spy_completed");
        public static LocalNotificationProperties REINFORCEMENT_REACH_TARGET = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 604, "push_player_reinforcement_completed");
        public static LocalNotificationProperties MARCH_NPC_COMPLETED = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 605, "push_player_march_npc_completed");
        public static LocalNotificationProperties CARAVAN_COMPLETED = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 606, "push_player_caravan_completed");
        public static LocalNotificationProperties RESOURCE_COLLECTING_COMPLETE = new LocalNotificationProperties(NotificationGroup.MARCHES_ON_MAP, 607, "push_player_yelding_completed");

        /// <summary>
        /// Scheduled 900 s before VIP ends.
        /// </summary>
        public static LocalNotificationProperties VIP_STATUS_ENDED = new LocalNotificationProperties(NotificationGroup.VIP_STATUS, 701, "push_vip_status_expired");

        /// <summary>
        /// Scheduled for the time the hero manager reports until energy is recovered.
        /// </summary>
        public static LocalNotificationProperties HERO_ENERGY_RECOVERED = new LocalNotificationProperties(NotificationGroup.HERO_ENERGY, 801, "push_hero_energy_recovered");

        /// <summary>
        /// Both share BOOST_AND_SHIELD, so a change to that group's setting rechecks boosts and the
        /// shield together.
        /// </summary>
        public static LocalNotificationProperties MULTIBOOST_ENDED = new LocalNotificationProperties(NotificationGroup.BOOST_AND_SHIELD, 901, "push_buff_expired");
        public static LocalNotificationProperties SHIELD_ENDED = new LocalNotificationProperties(NotificationGroup.BOOST_AND_SHIELD, 902, "push_shield_expired");

        /// <summary>
        /// Scheduled on quit at 1, 3 and 7 days, and cleared by the cancel-all in the next
        /// Initialize.
        /// </summary>
        public static LocalNotificationProperties ONE_DAY_OFFLINE = new LocalNotificationProperties(NotificationGroup.PLAYER_OFFLINE, 1001, "push_offline_day1");
        public static LocalNotificationProperties TREE_DAY_OFFLINE = new LocalNotificationProperties(NotificationGroup.PLAYER_OFFLINE, 1002, "push_offline_day3");
        public static LocalNotificationProperties SEVEN_DAY_OFFLINE = new LocalNotificationProperties(NotificationGroup.PLAYER_OFFLINE, 1003, "push_offline_day7");
    }
}
