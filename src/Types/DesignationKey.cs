/*
 * Lists string keys as compile-time constants, most of them starting with sound_ or music_,
 * followed by keys without those prefixes. Several constants share one value, and some values
 * ending in an underscore reappear inside longer values, as sound_unit_trained_ does in
 * sound_unit_trained_10. Because const text is copied into callers at build time, changing a value
 * means rebuilding every assembly that uses it.
 */
namespace Types
{
    public class DesignationKey
    {
        /// <summary>
        /// The two NPC series keys keep their identifiers' spelling exactly in the value text.
        /// </summary>
        public const string NPC_SERIES_DEMAGE_PERCENT = "npc_series_demage_percent";
        public const string NPC_SERIES_MAX_COUNT = "npc_series_max_count";
        public const string SOUND_BUILDING_DESTROY = "sound_building_destroy";
        /// <summary>
        /// Six constants carry this same value: this one and the five SOUND_REFILL_ keys further
        /// down, so they cannot be told apart by value.
        /// </summary>
        public const string SOUND_DRAG_BUILDING = "sound_drag_building";
        public const string SOUND_DRAG_STOP_NOT_AVAILABLE = "sound_drag_stop_not_available";
        public const string SOUND_BATTLE = "sound_battle";
        public const string SOUND_SCOUT = "sound_scout";
        /// <summary>
        /// MUSIC_AMBIENT below holds this same value.
        /// </summary>
        public const string SOUND_AMBIENT = "sound_ambient";
        public const string SOUND_MAIN = "sound_main";
        public const string SOUND_WIN = "sound_win";
        public const string SOUND_LOOSE = "sound_loose";
        public const string SOUND_ERROR = "sound_error";
        public const string SOUND_BUILDING_COMPLETE = "sound_building_complete";
        public const string SOUND_UPGRADE_COMPLETE = "sound_upgrade_complete";
        /// <summary>
        /// This value ends in an underscore. SOUND_TRASH_SELECTED is this text followed by 33, and
        /// SOUND_DECOR_SELECTED is this text followed by decor.
        /// </summary>
        public const string SOUND_BUILDING_SELECTED = "sound_building_selected_";
        /// <summary>
        /// SOUND_DECOR_PLACED below is this text followed by decor.
        /// </summary>
        public const string SOUND_BUILDING_PLACED = "sound_building_placed_";
        public const string SOUND_DECOR_PLACED = "sound_building_placed_decor";
        public const string SOUND_BUILDING_ATTACK = "sound_building_attack_";
        public const string SOUND_TRASH_SELECTED = "sound_building_selected_33";
        /// <summary>
        /// Same text as SOUND_BUILDING_SELECTED without the trailing underscore, so it is a
        /// separate key.
        /// </summary>
        public const string SOUND_LANDSCAPE_SELECTED = "sound_building_selected";
        public const string SOUND_DECOR_SELECTED = "sound_building_selected_decor";
        public const string SOUND_COLLECT_GOLD = "sound_collect_gold";
        public const string SOUND_GOLD_FULL = "sound_gold_full";
        public const string SOUND_COLLECT_WOOD = "sound_collect_wood";
        public const string SOUND_WOOD_FULL = "sound_wood_full";
        public const string SOUND_UNIT_QUEUE_FULL = "sound_unit_queue_full_";
        /// <summary>
        /// The identifier says complete, but the value is sound_unit_trained_, which
        /// SOUND_UNIT_TRAINED_10 extends with 10.
        /// </summary>
        public const string SOUND_UNIT_TRAIN_COMPLETE = "sound_unit_trained_";
        public const string SOUND_UNIT_RESEARCH_COMPLETE = "sound_unit_research_complete";
        public const string SOUND_SPELL_RESEARCH_COMPLETE = "sound_spell_research_complete";
        /// <summary>
        /// The value's spelling differs from the identifier's, so search by the value text.
        /// </summary>
        public const string SOUND_ASSEMPLY_POINT_FULL = "sound_assempy_point_full";
        public const string SOUND_UNIT_DIED = "sound_unit_die_";
        public const string SOUND_UNIT_ATTACK = "sound_unit_attack_";
        public const string SOUND_UNIT_LANDING = "sound_unit_landing_";
        /// <summary>
        /// SOUND_SPELL_USED_3 and SOUND_SPELL_USED_4 extend this value with a single digit.
        /// </summary>
        public const string SOUND_SPELL_USED = "sound_spell_used_";
        public const string SOUND_SPELL_COMPLETE = "sound_spell_complete";
        public const string SOUND_SPELL_QUEUE_FULL = "sound_spell_queue_full";
        /// <summary>
        /// Unlike its neighbours, this identifier is in Pascal case, and its value starts with
        /// neither sound_ nor music_.
        /// </summary>
        public const string PercentSpellsCreateCancel = "percent_spells_create_cancel";
        public const string MUSIC_MAIN = "music_main";
        public const string MUSIC_SCOUT = "music_scout";
        public const string MUSIC_BATTLE = "music_battle";
        public const string MUSIC_WIN = "music_win";
        public const string MUSIC_LOOSE = "music_loose";
        /// <summary>
        /// A MUSIC_ identifier whose value is sound_ambient, identical to SOUND_AMBIENT.
        /// </summary>
        public const string MUSIC_AMBIENT = "sound_ambient";
        public const string SOUND_REPAIR_BASE = "sound_repair_base";
        /// <summary>
        /// These five refill constants all hold sound_drag_building. Since C# rejects duplicate
        /// case labels, only one of them, or SOUND_DRAG_BUILDING, can appear in a single switch.
        /// </summary>
        public const string SOUND_REFILL_MODES = "sound_drag_building";
        public const string SOUND_REFILL_TRAP = "sound_drag_building";
        public const string SOUND_REFILL_TESLA = "sound_drag_building";
        public const string SOUND_REFILL_TAXONOMET = "sound_drag_building";
        public const string SOUND_REFILL_CHAIN = "sound_drag_building";
        public const string SOUND_REMOVE_WEED = "sound_remove_weed";
        public const string SOUND_REMOVE_DECOR = "sound_remove_decor";
        public const string SOUND_REMOVE_LANDSCAPE = "sound_remove_landscape";
        /// <summary>
        /// The value says chest where the identifier says trash.
        /// </summary>
        public const string SOUND_REMOVE_TRASH = "sound_remove_chest";
        public const string SOUND_CLAN_CASTLE_FULL = "sound_clan_castle_full";
        public const string SOUND_CANT_COLLERT_RESOURCE = "sound_cant_collert_resource";
        public const string SOUND_IMPROVE_HERO_DRESS = "sound_improve_hero_dress";
        public const string PERCENT_BUILDING_CANCEL = "percent_building_cancel";
        public const string PERCENT_BUILDING_REMOVE_CANCEL = "percent_building_remove_cancel";
        public const string PERCENT_DECOR_REMOVE = "percent_decor_remove";
        public const string SOUND_CLICK = "sound_click";
        public const string SOUND_MINION_COMPLETE = "sound_minion_complete";
        /// <summary>
        /// Ends in an underscore and is a different key from the SOUND_REFILL_ constants above,
        /// which hold sound_drag_building.
        /// </summary>
        public const string SOUND_BUILDING_REFILL = "sound_refill_";
        public const string MUSIC_MAP = "music_map";
        public const string MUSIC_DEFENSE = "music_defense";
        public const string SOUND_SEDNA_TUTORIAL = "sound_sedna_tutorial";
        public const string SOUND_HERO_TUTORIAL = "sound_hero_tutorial";
        public const string SOUND_SELECT_ITEM = "sound_select_item";
        public const string SOUND_SCROLLING = "sound_scrolling";
        public const string SOUND_BUTTON_CLICK = "sound_button_click";
        public const string SOUND_RETURN_CLICK = "sound_return_click";
        public const string SOUND_QUEST_COMPLETE = "sound_quest_complete";
        public const string SOUND_QUEST_REWARD = "sound_quest_reward";
        public const string SOUND_THING_BUY = "sound_thing_buy";
        public const string SOUND_THING_APPLY = "sound_thing_apply";
        public const string SOUND_START_GAME = "sound_start_game";
        public const string SOUND_IMPROVE_PARAMETER = "sound_improve_parameter";
        public const string SOUND_TAVERNA_PLACED = "sound_taverna_placed";
        public const string SOUND_UNIT_TRAINED_10 = "sound_unit_trained_10";
        public const string SOUND_SPELL_USED_4 = "sound_spell_used_4";
        public const string SOUND_SPELL_USED_3 = "sound_spell_used_3";
        public const string SOUND_GOLD = "sound_gold";
        public const string MUSIC_CHEST6 = "music_chest6";
        public const string MUSIC_CHEST5 = "music_chest5";
        public const string SOUND_RETURN_SCENE = "sound_return_scene";
        public const string SOUND_GEM_ADD = "sound_gem_add";
        public const string SOUND_RESEARCH_START = "sound_research_start";
        public const string SOUND_RESEARCH_COMPLETE = "sound_research_complete";
        public const string SOUND_KRAFT_START = "sound_kraft_start";
        public const string SOUND_COMBINE_START = "sound_combine_start";
        public const string SOUND_KRAFT_COMPLETE = "sound_kraft_complete";
        /// <summary>
        /// From here on, every value except sound_minion_pray lacks the sound_ and music_ prefixes.
        /// </summary>
        public const string MAX_REWARD_FOR_TRASH = "max_reward_for_trash";
        public const string TIME_FOR_TUTORIAL_RESET = "time_for_tutorial_reset";
        public const string SOUND_MINION_PRAY = "sound_minion_pray";
        public const string MAX_USER_LEVEL_DONT_UPDATE_FIRST_SHILED = "max_user_level_dont_update_first_shiled";
        public const string START_SHIELD_TIME = "start_shield_time";
        public const string ACTION_FINISH_FREE_TIME = "action_finish_free_time";
        public const string MAX_GARRISON_SLOT_COUNT = "max_garrison_slot_count";
        public const string CLAN_MAX_MEMBERS = "clan_max_members";
        /// <summary>
        /// These six values, down to BASE_NAME_MIN_LENGTH, are the only ones written in upper case,
        /// matching their identifiers.
        /// </summary>
        public const string USER_NAME_MIN_LENGTH = "USER_NAME_MIN_LENGTH";
        public const string USER_NAME_MAX_LENGTH = "USER_NAME_MAX_LENGTH";
        public const string HERO_NAME_MIN_LENGTH = "HERO_NAME_MIN_LENGTH";
        public const string HERO_NAME_MAX_LENGTH = "HERO_NAME_MAX_LENGTH";
        /// <summary>
        /// Max is declared before min here, the reverse of the user and hero pairs above.
        /// </summary>
        public const string BASE_NAME_MAX_LENGTH = "BASE_NAME_MAX_LENGTH";
        public const string BASE_NAME_MIN_LENGTH = "BASE_NAME_MIN_LENGTH";
        public const string RESOURCES_MARCH_SPEED = "resources_march_speed";
        public const string CLAN_CREATE_ITEM_COUNT = "clan_create_item_count";
        public const string CLAN_CREATE_ITEM_ID = "clan_create_item_id";
        public const string ITEM_ID_FIRST_CARD = "item_id_first_card";
        public const string ITEM_PERCENT_FIRST_CARD = "item_percent_first_card";
        public const string MAX_FRIENDS_COUNT = "max_friends_count";
        public const string MAX_LENGTH_CLAN_DESCRIPTION = "max_length_clan_description";
        public const string MAX_LENGTH_CLAN_EXTENDED_INFO = "max_length_clan_extended_info";
        public const string MAX_LENGTH_CLAN_NAME = "max_length_clan_name";
        public const string MAX_LENGTH_LETTER = "max_length_letter";
        public const string MAX_TIME_PLAYER_GLOBAL_CHAT_MUTE = "max_time_player_global_chat_mute";
        public const string MAX_TRASH_ON_LOCATION = "max_trash_on_location";
        public const string MAX_UNITS_DONATE = "max_units_donate";
        public const string MIN_TIME_UNITS_REQUESTS = "min_time_units_requests";
        public const string KICK_HOUR = "kick_hour";
        public const string MAX_KICK_COUNT = "max_kick_count";
        public const string CLAN_MAIL_TIMEOUT = "clan_mail_timeout";
        public const string PREMIUM_COEFFICIENT = "premium_coefficient";
        /// <summary>
        /// IMAGE_URL, GREETING_IMAGE and GREETING_URL hold only key names; no address is stored in
        /// this class.
        /// </summary>
        public const string IMAGE_URL = "image_url";
        public const string GREETING_IMAGE = "greeting_image";
        public const string GREETING_URL = "greeting_url";
        public const string MAX_DAYS_REVENGE = "max_days_revenge";
        public const string MAX_CHAT_MESSAGES = "max_chat_messages";
        public const string CHAT_BAN_TIME = "chat_ban_time";
        public const string CLAN_HELP_POINTS_REWARD = "clan_help_points_reward";
        public const string CLAN_HELP_MAX_POINTS_PER_DAY = "clan_help_max_points_per_day";
        public const string MAX_SLOTS_SINGLE_MARCH = "max_slots_single_march";
        public const string MAX_SLOTS_MULTY_MARCH_INITIATOR = "max_slots_multy_march_initiator";
        public const string MAX_SLOTS_MULTY_MARCH_SUPPORT = "max_slots_multy_march_support";
        public const string MAX_CHANGE_SECTOR_LEVEL = "max_change_sector_level";
        public const string MOVING_NEWBIE_MAX_VALUE = "moving_newbie_max_value";
        public const string TIME_TO_RESET_LOTS = "time_to_reset_lots";
        public const string MAX_AVAILABLE_SQUADS = "max_available_squads";
    }
}
