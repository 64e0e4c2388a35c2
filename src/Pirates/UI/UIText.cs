/*
 * Gathers well over a thousand named string values in one class, so that a value can be referred
 * to by field name rather than retyped. Nearly all values are lower-case words joined by
 * underscores, with a few capitalised or literal-text exceptions. There are no methods, no
 * constructor body and no instance fields, so there is no call order or shared mutable logic to
 * respect: reading a member is only a field access. The earlier members are static readonly
 * fields, with a few plain static ones that can be reassigned. The later members are const, and
 * the two kinds behave differently when a value is edited. Several names hold the same value, and
 * several values are prefixes of others, so exact comparison is what tells them apart.
 */
namespace Pirates.UI
{
	using System;
	using System.Linq;
	
	using ArabicSupport;

	/// <summary>
	/// Every member is static, either a static field or a const, so code reads values as
	/// UIText.Name and never needs an instance. Because the class is not marked static, new
	/// UIText() still compiles through the implicit parameterless constructor, but such an object
	/// carries no state of its own. The static readonly and static fields are assigned by the
	/// type's static initialisation, which the runtime runs no later than the first read of any of
	/// them; const members are not touched by that step.
	/// </summary>
	public class UIText
	{

		/// <summary>
		/// Unlike the underscore keys that follow, this value is literal text in Cyrillic letters,
		/// with capitals and a space. Nothing built by joining lower-case parts with underscores
		/// can equal it, so any comparison against it has to use this exact text. Being static
		/// readonly, it is assigned once during static initialisation and then read from the field
		/// each time; callers do not get a copy baked in when they compile.
		/// </summary>
		public static readonly string SHUTKA_BD = "Шутка БД";

		/// <summary>
		/// Five values with no single shared prefix: three start with conf_ and two with account_.
		/// Two of them end in a digit, account_join_text3 and account_manage_text1, and those
		/// digits are part of the value, so "account_join_text" without the 3 is a different
		/// string. Other account_ values appear much further down (account_found,
		/// account_link_text1), so the prefix alone does not select just this group.
		/// </summary>
		public static readonly string ConfLogIn = "conf_log_in";
		public static readonly string ConfLinkAccount = "conf_link_account";
		public static readonly string AccountJoinText3 = "account_join_text3";
		public static readonly string AccountManageText1 = "account_manage_text1";
		public static readonly string ConfLogOut = "conf_log_out";

		/// <summary>
		/// The name mixes capitals and underscores, but the value is entirely lower case, and only
		/// the value reaches a comparison. The value also equals "building_" + "1" + "_" + Lvl,
		/// given that Lvl further down holds "lvl". Code that assembles the key from those pieces
		/// produces a string equal to this field, and it stays equal only while Lvl keeps that
		/// value.
		/// </summary>
		public static readonly string Building_1_Lvl = "building_1_lvl";

		/// <summary>
		/// The value ends in _up rather than being the bare word in the name, and SURRENDER_TEXT
		/// holds the same stem ending in _text. Many pairs in this class follow that stem_up /
		/// stem_text shape, such as END and END_TEXT or ClanKickUp and ClanKickText. Replacing
		/// "_up" with "_text" in "surrender_up" gives "surrender_text" only while both fields keep
		/// the stem surrender, so editing one half of a pair alone breaks the symmetry.
		/// </summary>
		public static readonly string SURRENDER = "surrender_up";
		
		public static readonly string SURRENDER_TEXT = "surrender_text";
		
		/// <summary>
		/// This is the same pairing as SURRENDER: END holds "end_up" and END_TEXT holds "end_text".
		/// The name is a plain word while the value carries the _up suffix, so a text search for
		/// end_up finds this declaration but not the places that use END. To trace where the value
		/// is used, search for the field name.
		/// </summary>
		public static readonly string END = "end_up";
		
		public static readonly string END_TEXT = "end_text";

		/// <summary>
		/// This value, "troops_already_deployed", shares the troops_ prefix with TroopsNext,
		/// TroopsDeployedHero, TROOPS_CREATE_IN_TAVERN and many later const values. A prefix test
		/// on "troops_" therefore matches well beyond this field. Only an exact comparison singles
		/// this value out.
		/// </summary>
		public static readonly string TROOPS_ALREADY_DEPLOYED = "troops_already_deployed";
		
		/// <summary>
		/// Two names hold one value here: UPGRADE_ERROR and UpgradeError further down both hold
		/// "upgrade_error". The string == operator compares contents, so the two compare equal, and
		/// code that receives the string cannot tell which field supplied it. Editing only one of
		/// them makes them diverge, and callers using the other name keep the old text.
		/// </summary>
		public static readonly string UPGRADE_ERROR = "upgrade_error";

		public static readonly string Close = "close";

		/// <summary>
		/// Area, Single, Ground, Air and All each hold their own name in lower case. As static
		/// readonly fields they cannot be used as case labels in a switch or as attribute
		/// arguments, because C# accepts only compile-time constants there. Code that switches on
		/// these values has to compare with == or use const fields instead.
		/// </summary>
		public static readonly string Area = "area";

		public static readonly string Single = "single";

		public static readonly string Ground = "ground";

		public static readonly string Air = "air";

		public static readonly string All = "all";

		/// <summary>
		/// DefenceBuild holds "defence_build", spelled with a c, the same spelling as the values of
		/// Defense and Defence further down. ResourceBuild uses the same _build suffix with a
		/// different stem, and Walls and Any are single words. The spelling in a field name does
		/// not always match its value, so compare by value rather than by what the identifier
		/// suggests.
		/// </summary>
		public static readonly string DefenceBuild = "defence_build";
		public static readonly string Walls = "walls";
		public static readonly string Any = "any";

		public static readonly string ResourceBuild = "resource_build"; 

		public static readonly string Radius = "radius";

		/// <summary>
		/// These four are distinct strings: "lvl", "lvl_b", "lvls" and "to_lvl". "lvl" is a prefix
		/// of both "lvl_b" and "lvls", so StartsWith("lvl") matches three of them while an exact
		/// comparison matches one. The const LevelName later holds "lvl_", which "lvl_b" also
		/// starts with, so a prefix test on that value catches "lvl_b" as well as "lvl_1" to
		/// "lvl_6".
		/// </summary>
		public static readonly string Lvl = "lvl";
		public static readonly string Lvl_b = "lvl_b";
		public static readonly string Lvls = "lvls";
		public static readonly string To_Lvl = "to_lvl";

		/// <summary>
		/// The value is literal text in Cyrillic script ending in a question mark, not an
		/// underscore key like its neighbours. Because it has no underscore, nothing built by
		/// joining key parts can equal it. The capital-and-underscore style belongs only to the
		/// identifier.
		/// </summary>
		public static readonly string Are_You_Sure = "Вы уверены?";

		/// <summary>
		/// Declared with String, the System.String type that the string keyword aliases, so it
		/// behaves exactly like the other fields. Its value "No Name" has capitals and a space,
		/// which makes it literal text rather than an underscore key. An ordinal comparison with
		/// "no name" or "no_name" returns false.
		/// </summary>
		public static readonly String No_Name = "No Name";

		/// <summary>
		/// This holds "per_hour"; PerMin further down holds "per_min", and PER_SEC holds
		/// "spell_per_sec". The three share no single prefix: only the first two start with per_,
		/// and the seconds value begins with spell_. Code that builds a rate key by appending a
		/// unit to "per_" gets the hour and minute values but not the seconds one.
		/// </summary>
		public static readonly string Per_Hour = "per_hour";

		/// <summary>
		/// Defense here and Defence a few lines down both hold "defence", so Defense == Defence is
		/// true and either field yields the same string. DefenceBuild above also starts with that
		/// text, so a prefix test on "defence" matches three fields. The same holds for
		/// DefenceOverall, DefenceWin and the other later values beginning with defence_.
		/// </summary>
		public static readonly string OK = "ok";
		public static readonly string Defense = "defence";
		public static readonly string Army = "army";
		public static readonly string Decor = "decor";
		/// <summary>
		/// The value abbreviates building to bldng while the name spells it out. The same
		/// abbreviation appears in many later values, such as UpgardeToLvl, BuildingNeeded and
		/// BuildingParams. Others use the full word, such as BuildingNeed and BuildingComplete. The
		/// two spellings produce different strings, so a bldng key is never equal to a building key
		/// with the same remaining words.
		/// </summary>
		public static readonly string QuantityBuilding = "quantity_bldng";
		public static readonly string ToBattle = "to_battle";
		public static readonly string Attack = "attack";
		public static readonly string AutoAttack = "auto_attack";
		public static readonly string Education = "education";
		public static readonly string Defence = "defence";
		public static readonly string Economics = "economics";
		public static readonly string Extraction = "extraction";
		public static readonly string Caravan = "caravan";
		public static readonly string Spy = "spy";
		/// <summary>
		/// Spy and Spies are separate values, "spy" and "spies", just as Lvl and Lvls are. Choosing
		/// the singular or plural form for a count is left to whatever reads these fields. Nothing
		/// in this class derives one form from the other.
		/// </summary>
		public static readonly string Spies = "spies";
		public static readonly string Cancel = "cancel";
		public static readonly string Win = "win";
		public static readonly string Lost = "lost";
		public static readonly string ShowBattle = "show_battle";
		public static readonly string MedalsSoon = "medals_soon";
		public static readonly string HeroLvl = "hero_lvl";
		/// <summary>
		/// The value starts with troops_ although the name starts with Landing. When searching for
		/// uses of this key by its text, look for troops_landing_error rather than anything
		/// beginning with landing.
		/// </summary>
		public static readonly string LandingError = "troops_landing_error";
		public static readonly string SpellError = "spell_error";
		/// <summary>
		/// UpgradeUnitText, UpgradeSpellText and UpgradeCreatureText share the upgrade_ prefix and
		/// the _text suffix and differ only in the middle word. UpgradeFinish and the fields after
		/// it keep the upgrade_ prefix, but their suffixes vary (_finish, _error_no, _to_lvl,
		/// _max_lvl). A pattern on the prefix alone therefore matches all of them.
		/// </summary>
		public static readonly string UpgradeUnitText = "upgrade_unit_text";
		public static readonly string UpgradeSpellText = "upgrade_spell_text";
		public static readonly string UpgradeCreatureText = "upgrade_creature_text";
		public static readonly string UpgradeFinish = "upgrade_finish";
		public static readonly string UpgradeErrorNo = "upgrade_error_no";
		/// <summary>
		/// UpgradeToLvl holds "upgrade_to_lvl". The next-but-three field, UpgardeToLvl, has a name
		/// differing only by swapped letters but holds the unrelated "bldng_upgrd". The two are
		/// distinct strings and cannot stand in for each other.
		/// </summary>
		public static readonly string UpgradeToLvl = "upgrade_to_lvl";
		public static readonly string UpgradeMaxLvl = "upgrade_max_lvl";
		public static readonly string UpgradeError = "upgrade_error";
		public static readonly string UpgradeFinishFirst = "upgrade_finish_first";
		/// <summary>
		/// Despite its name, the value is "bldng_upgrd", not an upgrade_to_ form. A later const,
		/// BuildingUpgrade, holds "bldng_upgrade" with the word spelled out, and
		/// BuildingUpgardeResources holds "bldng_upgrd_res", which starts with this value. A prefix
		/// test on "bldng_upgrd" therefore matches both of those, but not "bldng_upgrade".
		/// </summary>
		public static readonly string UpgardeToLvl = "bldng_upgrd";
		public static readonly string UpgradeErrorBuilding = "upgrade_error_bldng";
		public static readonly string UpgradeErrorBuildingConstruct = "upgrade_error_bldng_constuct";
		/// <summary>
		/// These three values share the remove_landscape stem: the bare stem, the stem plus
		/// _needed, and the stem plus _up. Because "remove_landscape" is a prefix of the other two,
		/// StartsWith on it matches all three. Only an exact comparison separates them.
		/// </summary>
		public static readonly string RemoveLandscapeNeeded = "remove_landscape_needed";
		public static readonly string RemoveLandscapeUp = "remove_landscape_up";
		public static readonly string RemoveLandscape = "remove_landscape";
		/// <summary>
		/// The value ends with an underscore and is the start of numbered values: BuildingNeed + 1
		/// gives "building_need_1", which equals BuildingNeed1 declared further down. BuildingNeed1
		/// is the only numbered form of this prefix that the class declares. The same concatenation
		/// with any other number produces a string that none of these fields holds.
		/// </summary>
		public static readonly string BuildingNeed = "building_need_";
		/// <summary>
		/// The name says NoBuildingTime, but the value is "instant", the same as Instant further
		/// down. == between the two is true, and code receiving the string cannot tell which field
		/// supplied it. InstantUpgradeUp and InstantUpgradeText start with "instant_", so a prefix
		/// test on "instant" matches them too.
		/// </summary>
		public static readonly string NoBuildingTime = "instant";
		/// <summary>
		/// BUY_RESOURCE_LIMIT ends its value in error1 and BUY_RESOURSE_ERROR3 ends in error3.
		/// These are the only numbers declared in this buy_resourse_error family.
		/// BUY_RESOURCE_LIMIT_FLOW shares the name prefix but holds "err_storage_limit", which
		/// belongs to the err_ family instead, so grouping fields by name does not group their
		/// values.
		/// </summary>
		public static readonly string BUY_RESOURCE_LIMIT = "buy_resourse_error1";
		public static readonly string BUY_RESOURSE_ERROR3 = "buy_resourse_error3";
		public static readonly string BUY_RESOURCE_LIMIT_FLOW = "err_storage_limit";
		/// <summary>
		/// The value is "buy_shield_error". BUY_SHIELD_UP and BUY_SHIELD_TEXT a few lines down hold
		/// the _up and _text forms of the same buy_shield stem, so all three share the prefix
		/// "buy_shield_". SHIELD_END_UP and SHIELD_END_TEXT begin with shield_ instead and fall
		/// outside that prefix.
		/// </summary>
		public static readonly string BUY_SHIELD_RECORD = "buy_shield_error";
		public static readonly string SHIELD_RElOAD = "shield_reload";
		/// <summary>
		/// ERROR_BUILDING_LIMIT_FLOW, ERROR_CC_LEVEL_LIMIT and
		/// ERROR_MAX_QUANTITY_PRODUCTION_BUILDING all hold values starting with err_. That prefix
		/// is also used by BUY_RESOURCE_LIMIT_FLOW and by many later const fields. Other error
		/// values use an _error suffix instead, such as UpgradeError or SpellError, so the err_
		/// prefix alone does not pick out every error key.
		/// </summary>
		public static readonly string ERROR_BUILDING_LIMIT_FLOW = "err_building_limit";
		public static readonly string ERROR_CC_LEVEL_LIMIT = "err_comand_center_level";
		public static readonly string ERROR_MAX_QUANTITY_PRODUCTION_BUILDING = "err_max_quantity_prod_bldng";
		public static readonly string QUANTITY = "quantity";
		public static readonly string BUY_SHIELD_UP = "buy_shield_up";
		public static readonly string BUY_SHIELD_TEXT = "buy_shield_text";
		/// <summary>
		/// NO holds "no", the same value as the const No declared near the end of the class. One is
		/// static readonly and the other const, yet they compare equal. Only No can appear as a
		/// case label; using NO there does not compile, because its value is known only at run
		/// time.
		/// </summary>
		public static readonly string NO = "no";
		public static readonly string SHIELD_END_UP = "shield_end_up";
		public static readonly string SHIELD_END_TEXT = "shield_end_text";
		/// <summary>
		/// "achiv" is a prefix of "achiv_reward", which is itself a prefix of "achiv_reward_get".
		/// Prefix tests therefore nest, and exact comparison is needed to tell the three apart. The
		/// later const Achievements holds the fully spelled "achievements", a separate string that
		/// shares no prefix with these.
		/// </summary>
		public static readonly string AchivReward = "achiv_reward";
		public static readonly string AchivRewardGet = "achiv_reward_get";
		public static readonly string Achiv = "achiv";
		public static readonly string Visit = "visit";
		public static readonly string Clan = "clan";
		public static readonly string Invite = "invite";
		public static readonly string ClanPromote = "clan_promote";
		public static readonly string ClanDemote = "clan_demote";
		public static readonly string Kick = "kick";
		/// <summary>
		/// The value is "ignor", one letter shorter than the name. Code comparing against the text
		/// must use "ignor" exactly, because "ignore" is a different string.
		/// </summary>
		public static readonly string Ignore = "ignor";
		public static readonly string Claim = "claim";
		public static readonly string Friends = "friends";
		public static readonly string Message = "message";
		/// <summary>
		/// Nine values in this block share the sms_ prefix. Six continue with clan_ (info, add,
		/// lead, kick, false, true) and three with friend: SmsFriend holds just "sms_friend", which
		/// is also a prefix of "sms_friend_add" and "sms_friend_kick". SmsSend, SmsTextInput and
		/// SmsTemp elsewhere also start with sms_, so the prefix spans more than this block.
		/// </summary>
		public static readonly string SmsClanInfo = "sms_clan_info";
		public static readonly string SmsClanAdd = "sms_clan_add";
		public static readonly string SmsFriendAdd = "sms_friend_add";
		public static readonly string SmsClanLead = "sms_clan_lead";
		public static readonly string SmsClanKick = "sms_clan_kick";
		public static readonly string SmsFriendKick = "sms_friend_kick";
		public static readonly string SmsClanFalse = "sms_clan_false";
		public static readonly string SmsClanTrue = "sms_clan_true";
		public static readonly string SmsFriend = "sms_friend";
		/// <summary>
		/// These editor values all begin with editor_. EditorSave ("editor_save") is a prefix of
		/// EditorSaveError's "editor_save_error" further down, and EditorActive is a prefix of
		/// "editor_active" + "_error"? No: EditorActivateError holds "editor_activate_error", which
		/// does not start with "editor_active". Prefix relationships here follow the exact letters,
		/// not the words the names suggest.
		/// </summary>
		public static readonly string EditorSave = "editor_save";
		public static readonly string EditorCopy = "editor_copy";
		public static readonly string EditorActive = "editor_active";
		public static readonly string Edit = "edit";
		/// <summary>
		/// EditorChangeTop pairs with EditorChangeText but ends in _top rather than the _up used by
		/// EditorExitUp and EditorBackUp. Replacing "_text" with "_up" in "editor_change_text"
		/// gives "editor_change_up", which no field here holds. This pair does not fit a
		/// suffix-swapping rule.
		/// </summary>
		public static readonly string EditorChangeTop = "editor_change_top";
		public static readonly string EditorChangeText = "editor_change_text";
		public static readonly string EditorExitUp = "editor_exit_up";
		public static readonly string EditorExitText = "editor_exit_text";
		public static readonly string EditorBackUp = "editor_back_up";
		public static readonly string EditorBackText = "editor_back_text";
		public static readonly string EditorAlreadyActive = "editor_already_active";
		public static readonly string EditorNogroupBuilding = "editor_nogroup_building";
		public static readonly string EditorNoBuildings = "editor_no_buildings";
		public static readonly string Back = "back";
		/// <summary>
		/// W, D, H, M and S each hold their own name as a single lower-case letter. Since they are
		/// static readonly rather than const, they cannot serve as case labels. Each is a string of
		/// length one, so code that needs a char must index it: W[0] is 'w'.
		/// </summary>
		public static readonly string W = "w";
		public static readonly string D = "d";
		public static readonly string H = "h";
		public static readonly string M = "m";
		public static readonly string S = "s";
		public static readonly string PER_SEC = "spell_per_sec";
		/// <summary>
		/// ClanRequest holds "clan_request", a prefix of all five other values in this group.
		/// ClanRequestError ("clan_request_error") is in turn a prefix of the four ending in _in,
		/// _full, _close and _trof. Only an exact comparison tells these six apart.
		/// </summary>
		public static readonly string ClanRequestErrorIn = "clan_request_error_in";
		public static readonly string ClanRequestErrorFull = "clan_request_error_full";
		public static readonly string ClanRequestErrorClose = "clan_request_error_close";
		public static readonly string ClanRequestErrorTrof = "clan_request_error_trof";
		public static readonly string ClanRequest = "clan_request";
		public static readonly string ClanRequestError = "clan_request_error";
		public static readonly string ClanOpen = "clan_open";
		public static readonly string ClanInvitation = "clan_invitation";
		public static readonly string ClanClose = "clan_close";
		/// <summary>
		/// Unlike the clan_ values around them, ClanLead and ClanOfficier hold bare words, "lead"
		/// and "officer", with no clan_ prefix. The later consts ClanLeader, ClanCoLeader,
		/// ClanElder and ClanMember do carry the prefix. So "lead" and "clan_leader" are different
		/// strings even though the names look related.
		/// </summary>
		public static readonly string ClanLead = "lead";
		public static readonly string ClanOfficier = "officer";
		/// <summary>
		/// Four _up/_text pairs follow, each on the clan_ stem: promote, demote, kick and join.
		/// ClanPromote and ClanDemote above hold the bare stems "clan_promote" and "clan_demote",
		/// which are prefixes of the promote and demote pairs. ClanKickUp's "clan_kick_up" is
		/// unrelated to Kick's bare "kick".
		/// </summary>
		public static readonly string ClanPromoteUp = "clan_promote_up";
		public static readonly string ClanPromoteText = "clan_promote_text";
		public static readonly string ClanDemoteUp = "clan_demote_up";
		public static readonly string ClanDemoteText = "clan_demote_text";
		public static readonly string ClanKickUp = "clan_kick_up";
		public static readonly string ClanKickText = "clan_kick_text";
		public static readonly string ClanJoinUp = "clan_join_up";
		public static readonly string ClanJoinText = "clan_join_text";
		public static readonly string ClanNameText = "clan_name_text";
		/// <summary>
		/// Six values share the clan_user_ prefix and differ only in the final word: create, in,
		/// out, kick, promote, demote. They are distinct from the sms_clan_ and chat_clan_ values
		/// with similar final words. For example, ClanUserKick holds "clan_user_kick" while
		/// SmsClanKick holds "sms_clan_kick" and ChatClanKick holds "chat_clan_kick".
		/// </summary>
		public static readonly string ClanUserCreate = "clan_user_create";
		public static readonly string ClanUserIn = "clan_user_in";
		public static readonly string ClanUserOut = "clan_user_out";
		public static readonly string ClanUserKick = "clan_user_kick";
		public static readonly string ClanUserPromote = "clan_user_promote";
		public static readonly string ClanUserDemote = "clan_user_demote";
		/// <summary>
		/// This value ends in _err rather than the _error used by most neighbouring keys. A suffix
		/// test for "_error" therefore misses it, and a test for "_err" matches it along with every
		/// value ending in _error that is not followed by more text.
		/// </summary>
		public static readonly string ClanMassageError = "clan_massage_err";
		/// <summary>
		/// The name says Title, but the value follows the _up pattern and pairs with
		/// HelpAgainText's "help_again_text". HelpAgain further down holds the bare stem
		/// "help_again", a prefix of both. Help holds "help", a prefix of all three.
		/// </summary>
		public static readonly string HelpAgainTitle = "help_again_up";
		public static readonly string HelpAgainText = "help_again_text";
		public static readonly string ChatClanError = "chat_clan_error";
		public static readonly string ErrorClanName = "error_clan_name";
		public static readonly string ConfirmBuilderUp = "confirm_builder_up";
		public static readonly string ConfirmBuilderText = "confirm_builder_text";
		public static readonly string NameError = "name_error";
		public static readonly string ChatTextEmpty = "chat_text_empty";
		public static readonly string MessageSent = "message_sent";
		public static readonly string TextInput = "text_input";
		public static readonly string WarehouseFull = "warehouse_full";
		public static readonly string MineEmpty = "mine_empty";
		/// <summary>
		/// Three values, all starting with editor_ and ending with _error. EditorSaveError starts
		/// with EditorSave's value, so a prefix test on "editor_save" matches both.
		/// EditorActivateError does not start with EditorActive's "editor_active", because the
		/// letters diverge at "activ".
		/// </summary>
		public static readonly string EditorActivateError = "editor_activate_error";
		public static readonly string EditorOnlineError = "editor_online_error";
		public static readonly string EditorSaveError = "editor_save_error";
		/// <summary>
		/// CREATION_SPELL further down holds "creation_spell", a prefix of this pair's values as
		/// well as of CREATION_SPELL_ERROR and CREATION_SPELL_ERROR_LVL. CreationSpellEndUp and
		/// CreationSpellEndText also begin with it. A prefix test on "creation_spell" therefore
		/// matches seven fields in this class.
		/// </summary>
		public static readonly string CREATION_SPELL_CANCEL_UP = "creation_spell_cancel_up";
		public static readonly string CREATION_SPELL_CANCEL_TEXT = "creation_spell_cancel_text";
		/// <summary>
		/// ErrorCreaturesPlace uses a PascalCase name among upper-case neighbours, but its value
		/// follows the same error_ pattern as ERROR_UNIT_PLACE. Unit and creatures forms are
		/// separate strings for both place and building, giving four distinct values here.
		/// </summary>
		public static readonly string ERROR_UNIT_PLACE = "error_unit_place";
		public static readonly string ErrorCreaturesPlace = "error_creatures_place";
		public static readonly string ERROR_UNIT_BUILDING = "error_unit_building";
		public static readonly string ERROR_CREATURES_BUILDING = "error_creatures_building";
		public static readonly string CREATION_SPELL = "creation_spell";
		public static readonly string CREATION_SPELL_ERROR = "creation_spell_error";
		public static readonly string CREATION_SPELL_ERROR_LVL = "creation_spell_error_lvl";
		public static readonly string CREATION_UNIT = "creation_unit";
		/// <summary>
		/// Three _up/_text pairs for unit, creature and spell follow ConfirmFinishTrain. Each value
		/// is the creation_ prefix, the subject, then _end_up or _end_text. For example,
		/// CreationCreatureEndUp is "creation_creature_end_up", and replacing "_up" with "_text"
		/// gives CreationCreatureEndText's value.
		/// </summary>
		public static readonly string ConfirmFinishTrain = "confirm_finish_train";
		public static readonly string CreationUnitEndUp = "creation_unit_end_up";
		public static readonly string CreationUnitEndText = "creation_unit_end_text";
		public static readonly string CreationCreatureEndUp = "creation_creature_end_up";
		public static readonly string CreationCreatureEndText = "creation_creature_end_text";
		public static readonly string CreationSpellEndUp = "creation_spell_end_up";
		public static readonly string CreationSpellEndText = "creation_spell_end_text";
		public static readonly string UpgradeShamanToLvl = "upgrade_shaman_to_lvl";
		/// <summary>
		/// Most values in this block start with chat_clan_, but ChatBan holds "chat_ban" and
		/// ChatAccount holds "account_ban", which share only the _ban suffix. ClanChatExit puts
		/// Clan first in its name while its value, "chat_clan_exit", keeps chat first like the
		/// others.
		/// </summary>
		public static readonly string ChatBan = "chat_ban";
		public static readonly string ChatAccount = "account_ban";
		public static readonly string ChatClanEnter = "chat_clan_enter";
		public static readonly string ClanChatExit = "chat_clan_exit";
		public static readonly string ChatClanDemote = "chat_clan_demote";
		public static readonly string ChatClanPromote = "chat_clan_promote";
		public static readonly string ChatClanKick = "chat_clan_kick";
		public static readonly string ChatClanInvite = "chat_clan_invite";
		public static readonly string ChatClanAdd = "chat_clan_add";
		public static readonly string ChatClanReject = "chat_clan_reject";
		public static readonly string ChatClanAccept = "chat_clan_accept";
		public static readonly string SmsSend = "sms_send";
		public static readonly string GotUnit = "got_unit";
		public static readonly string ChatClanReplay = "chat_clan_replay";
		public static readonly string ChatClanHelp = "chat_clan_help";
		public static readonly string SmsTextInput = "sms_text_input";
		public static readonly string BuyCrystalUp = "buy_crystal_up";
		public static readonly string BuyCrystalText = "buy_crystal_text";
		public static readonly string Buy = "buy";
		/// <summary>
		/// Unlike nearly every other value, "Confirmation" begins with a capital letter. An ordinal
		/// comparison with "confirmation" returns false, so code must use this field or the exact
		/// casing.
		/// </summary>
		public static readonly string Confirmation = "Confirmation";
		public static readonly string BuyCrystalOffline = "buy_crystal_offline";
		public static readonly string BuyGoldstoreText = "buy_goldstore_text";
		/// <summary>
		/// The name says Goldstone, but the value is "buy_goldstore_up", which pairs with
		/// BuyGoldstoreText's "buy_goldstore_text". The gold and wood store pairs and the plain
		/// gold and wood pairs follow the same _up/_text shape, giving four pairs in this run.
		/// </summary>
		public static readonly string BuyGoldstoneUp = "buy_goldstore_up";
		public static readonly string BuyGoldText = "buy_gold_text";
		public static readonly string BuyGoldUp = "buy_gold_up";
		public static readonly string BuyWoodstoreText = "buy_woodstore_text";
		public static readonly string BuyWoodstoreUp = "buy_woodstore_up";
		public static readonly string BuyWoodText = "buy_wood_text";
		public static readonly string BuyWoodUp = "buy_wood_up";
		public static readonly string HealingError = "healing_error";
		public static readonly string HeroUpgradeUp = "hero_upgrade_up";
		public static readonly string HeroUpgradeText = "hero_upgrade_text";
		public static readonly string HeroWearMaxError = "hero_wear_max_error";
		public static readonly string HeroMax = "hero_max";
		public static readonly string ConfirmHealUp = "confirm_heal_up";
		public static readonly string ConfirmHealText = "confirm_heal_text";
		/// <summary>
		/// This starts a run of _up/_text pairs for upgrade end, upgrade cancel, build cancel,
		/// remove end, row upgrade, instant upgrade and build end. BuildEndText is declared before
		/// BuildEndUp, which has no effect: the fields are independent, and their order only sets
		/// the order of static initialisation.
		/// </summary>
		public static readonly string UpgradeEndUp = "upgrade_end_up";
		public static readonly string UpgradeEndText = "upgrade_end_text";
		public static readonly string UpgradeCancelUp = "upgrade_cancel_up";
		public static readonly string UpgradeCancelText = "upgrade_cancel_text";
		public static readonly string BuildCancelUp = "build_cancel_up";
		public static readonly string BuildCancelText = "build_cancel_text";
		public static readonly string RemoveEndUp = "remove_end_up";
		public static readonly string RemoveEndText = "remove_end_text";
		public static readonly string RowUpgradeUp = "row_upgrade_up";
		public static readonly string RowUpgradeText = "row_upgrade_text";
		public static readonly string InstantUpgradeUp = "instant_upgrade_up";
		public static readonly string InstantUpgradeText = "instant_upgrade_text";
		public static readonly string BuildEndText = "build_end_text";
		public static readonly string BuildEndUp = "build_end_up";
		public static readonly string FriendKickUp = "friend_kick_up";
		public static readonly string FriendKickText = "friend_kick_text";
		public static readonly string UpgradeComplete = "upgrade_complete";
		public static readonly string ResearchComplete = "research_complete";
		public static readonly string BuildingComplete = "building_complete";
		/// <summary>
		/// Four boost pairs (res, unit, spell, creature) share the boost_ prefix with _up/_text
		/// endings. BoostActivated follows with "boost_activated". A prefix test on "boost_"
		/// matches all nine.
		/// </summary>
		public static readonly string BoostResUp = "boost_res_up";
		public static readonly string BoostResText = "boost_res_text";
		public static readonly string BoostUnitUp = "boost_unit_up";
		public static readonly string BoostUnitText = "boost_unit_text";
		public static readonly string BoostSpellUp = "boost_spell_up";
		public static readonly string BoostSpellText = "boost_spell_text";
		public static readonly string BoostCreatureUp = "boost_creature_up";
		public static readonly string BoostCreatureText = "boost_creature_text";
		public static readonly string BoostActivated = "boost_activated";
		public static readonly string ClanHelpSent = "clan_help_sent";
		public static readonly string NoUnitsError = "no_units_error";
		/// <summary>
		/// Five values share the bubble_ prefix; BubbleClanHelp's "bubble_clan_help" contains the
		/// same clan_help text as ClanHelp's "clan_help" declared later. As a result, a Contains
		/// test for "clan_help" matches both, and a StartsWith test matches only the later one.
		/// </summary>
		public static readonly string BubbleCreate = "bubble_create";
		public static readonly string BubbleStop = "bubble_stop";
		public static readonly string BubbleFull = "bubble_full";
		public static readonly string BubbleResearch = "bubble_research";
		public static readonly string BubbleClanHelp = "bubble_clan_help";
		public static readonly string Sell = "sell";
		public static readonly string SellConfirmUp = "sell_confirm_up";
		public static readonly string SellConfirmText = "sell_confirm_text";
		public static readonly string NewText = "new";
		/// <summary>
		/// GOLD, WOOD, FOOD, STONE and ORE each hold their lower-case name. FOOD and STONE have the
		/// same values as the later consts Food and Stone. For those two, the upper- and mixed-case
		/// fields compare equal while one is readonly and the other const.
		/// </summary>
		public static readonly string GOLD = "gold";
		public static readonly string WOOD = "wood";
		public static readonly string FOOD = "food";
		public static readonly string STONE = "stone";
		public static readonly string ORE = "ore";
		public static readonly string BuildingUpgardeResources = "bldng_upgrd_res";
		/// <summary>
		/// This holds "upgrade_instant", the same value as UpgradeInstant declared a little further
		/// down. Both are static readonly, so editing one alone leaves them unequal, and callers of
		/// the other field see the old text.
		/// </summary>
		public static readonly string UpgardeInstant = "upgrade_instant";
		/// <summary>
		/// The name says CAPACITY, but the value is "max", the same as the later const Max. The
		/// later const Capacity holds "capacity", a different string. Which of the three a caller
		/// uses decides whether the text is "max" or "capacity".
		/// </summary>
		public static readonly string CAPACITY = "max";
		/// <summary>
		/// The disconnect, change and new account groups each pair an _up-style title value with
		/// two variants ending in fb and vk, such as "acc_disconnect_textfb" and
		/// "acc_disconnect_textvk". DisconnectSocial and NewAccount start with conf_ instead of
		/// acc_, so not every field in this block shares one prefix.
		/// </summary>
		public static readonly string DisconnectSocial = "conf_disconnect";
		public static readonly string DisconnectSocialTitle = "acc_disconnect_up";
		public static readonly string DisconnectFbText = "acc_disconnect_textfb";
		public static readonly string DisconnectVkText = "acc_disconnect_textvk";
		public static readonly string ChangeAccount = "acc_change_up";
		public static readonly string ChangeAccountFbText = "acc_change_textfb";
		public static readonly string ChangeAccountVkText = "acc_change_textvk";
		public static readonly string NewAccount = "conf_new";
		public static readonly string NewAccountCreation = "acc_new_up";
		public static readonly string NewAccountFbText = "acc_new_textfb";
		public static readonly string NewAccountVkText = "acc_new_textvk";
		/// <summary>
		/// The name says RemoveDevice, but the value is "device_dell_up", paired with
		/// RemoveDeviceText's "device_dell_text". Searching for remove finds the field names but
		/// not these values.
		/// </summary>
		public static readonly string RemoveDevice = "device_dell_up";
		public static readonly string RemoveDeviceText = "device_dell_text";
		public static readonly string NameFindHelp = "name_find_help";
		public static readonly string OverallDamage = "overall_damage";
		public static readonly string Time = "time";
		public static readonly string You = "you";
		public static readonly string Response = "response";
		/// <summary>
		/// Each of these three values ends with an underscore and is meant to be completed by
		/// appending further text. For example, SpellUpgrade_ + "fire" would give
		/// "spell_upgrade_fire". No completed form of these three prefixes is declared in this
		/// class.
		/// </summary>
		public static readonly string BuildingUpgrade_ = "building_upgrade_";
		public static readonly string SpellUpgrade_ = "spell_upgrade_";
		public static readonly string UnitUpgrade_ = "unit_upgrade_";
		public static readonly string HelpAgain = "help_again";
		public static readonly string Help = "help";
		public static readonly string BuildersMax = "builders_max";
		/// <summary>
		/// CleanInstantUp and CleanInstantText, and CleanUp and CleanText, form two _up/_text pairs
		/// on the clean_ stem. CleanEndUp and CleanEndText later form a third. All six start with
		/// "clean_", so a prefix test matches them together.
		/// </summary>
		public static readonly string CleanInstantUp = "clean_instant_up";
		public static readonly string CleanInstantText = "clean_instant_text";
		public static readonly string CleanUp = "clean_up";
		public static readonly string CleanText = "clean_text";
		public static readonly string OfflineError = "offline_error";
		public static readonly string FriendAddNote = "friend_add_note";
		public static readonly string FriendNo = "friend_no";
		/// <summary>
		/// The values differ by one trailing character: "account_link_text1" and
		/// "account_link_text11". StartsWith("account_link_text1") is true for both, so only an
		/// exact comparison separates them. LinkTimeValid's "account_link_text4" shares the stem
		/// but not that prefix.
		/// </summary>
		public static readonly string ConnectionAccountForAndroid = "account_link_text1";
		public static readonly string ConnectionAccountForIos = "account_link_text11";
		public static readonly string LinkTimeValid = "account_link_text4";
		public static readonly string LinkTimeInvalid = "account_link_code_outdated";
		public static readonly string SearchNoResult = "search_no_result";
		public static readonly string FindEnemyError = "find_enemy_error";
		public static readonly string TroopsNext = "troops_next";
		public static readonly string TroopsDeployedHero = "troops_deployed_hero";
		/// <summary>
		/// This value is "select_landing_units1", and the later const SelectLandingUnits holds
		/// "select_landing_units" without the digit. The shorter value is a prefix of this one, so
		/// StartsWith on the shorter string matches both.
		/// </summary>
		public static readonly string SelectLandingUnits1 = "select_landing_units1";
		public static readonly string ExitUp = "exit_up";
		public static readonly string ExitText = "exit_text";
		public static readonly string Yes = "yes";
		public static readonly string ClanInvitePlayer = "clan_invite_player";
		public static readonly string DonateError = "donate_error";
		/// <summary>
		/// Unlike its lower-case neighbours, this value is the PascalCase name itself, as are
		/// EDontHaveClanHole and EBoostUnavailbleForBuildingType further on. An ordinal comparison
		/// is case-sensitive, so "eclancastlefilled" would not match.
		/// </summary>
		public static readonly string EClanCastleFilled = "EClanCastleFilled";
		public static readonly string From = "from";
		public static readonly string SpellSpaceFull = "spell_space_full";
		public static readonly string NoResUp = "no_res_up";
		public static readonly string NoResText = "no_res_text";
		public static readonly string BonusUp = "bonus_up";
		public static readonly string BonusText = "bonus_text";
		public static readonly string BonusDellUp = "bonus_dell_up";
		public static readonly string BonusDellText = "bonus_dell_text";
		/// <summary>
		/// This is another PascalCase value equal to its own name, in the same style as
		/// EClanCastleFilled, placed among lower-case keys. The later const EUseObsceneLanguage
		/// follows the same style.
		/// </summary>
		public static readonly string EDontHaveClanHole = "EDontHaveClanHole";
		public static readonly string ComingSoon = "coming_soon";
		public static readonly string ComingSoonErr = "coming_soon_err";
		/// <summary>
		/// NameChange holds "name_change", which is a prefix of "name_changed_by_obscene" as well
		/// as of "name_change_cash", "name_change_free" and the later "name_change_time". A
		/// StartsWith("name_change") test therefore matches five values. Telling the base value
		/// apart requires Equals.
		/// </summary>
		public static readonly string NameChange = "name_change";
		public static readonly string NameChangedByObscene = "name_changed_by_obscene";
		public static readonly string NameChangeCash = "name_change_cash";
		public static readonly string NameChangeFree = "name_change_free";
		public static readonly string PerMin = "per_min";
		public static readonly string RearmTrapsUp = "rearm_traps_up";
		public static readonly string RearmTrapsText = "rearm_traps_text";
		public static readonly string RearmModsUp = "rearm_mods_up";
		public static readonly string RearmModsText = "rearm_mods_text";
		/// <summary>
		/// Its value matches its PascalCase name, like EClanCastleFilled, so any code matching it
		/// must use this exact capitalisation.
		/// </summary>
		public static readonly string EBoostUnavailbleForBuildingType = "EBoostUnavailbleForBuildingType";
		/// <summary>
		/// The name refers to a clan hall, but the value is "need_build_2". It has a numeric suffix
		/// and no clan_ text, so searching values for "clan" will not find it.
		/// </summary>
		public static readonly string NeedClanhall = "need_build_2";
		public static readonly string CleanEndUp = "clean_end_up";
		public static readonly string CleanEndText = "clean_end_text";
		/// <summary>
		/// Three numbered values, "not_enough_storage_1" to "not_enough_storage_3", with an
		/// underscore before the digit. Appending 1, 2 or 3 to "not_enough_storage_" reproduces
		/// them. No other numbers are declared for this stem.
		/// </summary>
		public static readonly string NotEnoughStorage1 = "not_enough_storage_1";
		public static readonly string NotEnoughStorage2 = "not_enough_storage_2";
		public static readonly string NotEnoughStorage3 = "not_enough_storage_3";
		public static readonly string ErrNotEnoughPlace = "err_not_enough_place";
		public static readonly string BuildingNeed1 = "building_need_1";
		public static readonly string NewsNo = "news_no";
		public static readonly string NameChangeTime = "name_change_time";
		public static readonly string BattleStartIn = "battle_start_in";
		public static readonly string BattleFinishIn = "battle_finish_in";
		/// <summary>
		/// The name is Academy, but the value is "b_academy", with a leading b_. An exact
		/// comparison with "academy" is false.
		/// </summary>
		public static readonly string Academy = "b_academy";
		public static readonly string HeroSkillUp = "hero_skill_up";
		public static readonly string UpgradeSkill = "upgrade_skill";
		public static readonly string Move = "move";
		public static readonly string Build = "build";
		public static readonly string SkillUpgraded = "skill_upgraded";
		public static readonly string SkillPoint = "skill_point";
		public static readonly string SkillPointNo = "skill_point_no";
		public static readonly string Reset = "reset";
		public static readonly string SkillResetUp = "skill_reset_up";
		public static readonly string SkillReset = "skill_reset";
		public static readonly string Available = "available";
		public static readonly string Apply = "apply";
		/// <summary>
		/// BuyAnd holds "buy_and", a prefix of BuyAndUse's "buy_and_use". StartsWith("buy_and")
		/// therefore matches both, while an exact comparison picks one.
		/// </summary>
		public static readonly string BuyAndUse = "buy_and_use";
		public static readonly string BuyAnd = "buy_and";
		public static readonly string BuyItemUp = "buy_item_up";
		public static readonly string BuyItem = "buy_item";
		public static readonly string ResearchUpgrade = "research_upgrade";
		public static readonly string NeedForUpgrade = "need_for_upgrade";
		public static readonly string AdditionalRewards = "additional_rewards";
		public static readonly string UpgradeForResources = "upgrade_for_resources";
		public static readonly string UpgradeInstant = "upgrade_instant";
		/// <summary>
		/// This holds "skill_needed", the same as SKILL_NEEDED further down. Both are static
		/// readonly, so they compare equal only as long as neither is edited.
		/// </summary>
		public static readonly string SkillNeeded = "skill_needed";
		public static readonly string BuildingNeeded = "bldng_needed";
		public static readonly string Instant = "instant";
		public static readonly string Upgrade = "upgrade";
		public static readonly string Info = "info";
		public static readonly string ChangeType = "change_type";
		public static readonly string Garrison = "garrison";
		public static readonly string Statistics = "statistics";
		public static readonly string Researches = "researches";
		public static readonly string Craft = "craft";
		public static readonly string CraftIn = "craft_in";
		public static readonly string CraftItem = "craft_item";
		public static readonly string HealUnit = "heal_unit";
		public static readonly string March = "march";
		public static readonly string ClanMarch = "clan_march";
		public static readonly string RearmAll = "rearm_all";
		public static readonly string Rearm = "rearm";
		public static readonly string Remove = "remove";
		public static readonly string RemoveAll = "remove_all";
		public static readonly string Hero = "hero";
		public static readonly string Research = "research";
		/// <summary>
		/// The name is SelectRow, but the value is "sellect_row". Code comparing text must use this
		/// exact value; "select_row" is a different string.
		/// </summary>
		public static readonly string SelectRow = "sellect_row";
		public static readonly string RowTurn = "row_turn";
		public static readonly string Spell = "spell";
		/// <summary>
		/// RowUpgrade holds "row_upgrade", a prefix of RowUpgradeUp's "row_upgrade_up" and
		/// RowUpgradeText's "row_upgrade_text". RowTurn and the later const Row share only the
		/// "row" start.
		/// </summary>
		public static readonly string RowUpgrade = "row_upgrade";
		/// <summary>
		/// BuffName and BuffValue are static but not readonly, so any code can assign a new string
		/// to them. Every read after that, anywhere in the process, sees the new string, and
		/// nothing in this class restores the original. BuffValue's initial value is "bns_weight",
		/// which does not repeat its name.
		/// </summary>
		public static string BuffName = "bns_name";
		public static string BuffValue = "bns_weight";
		public static readonly string GEMS_STORE = "gems_store";
		/// <summary>
		/// OfferRefresh holds "offers_refresh", with the plural. Appending "_hint" gives
		/// "offers_refresh_hint", which equals the later const OffersRefreshHint. The other offer
		/// values here use the singular "offer_".
		/// </summary>
		public static readonly string OfferRefresh = "offers_refresh";
		public static readonly string OfferTime = "offer_time";
		public static readonly string OfferProfit = "offer_profit";
		public static readonly string OfferGoldPresent = "offer_gold_present";
		public static readonly string OfferProfitHint1 = "offer_profit_hint_1";
		public static readonly string OfferProfitHint2 = "offer_profit_hint_2";
		public static readonly string OfferShowAll = "offer_show_all";
		public static readonly string KM = "km";
		/// <summary>
		/// ARCH_SEARCH_UP and ARCH_SEARCH pair an _up form with the bare stem rather than a _text
		/// form. ERR_ARCH_SEARCH_1 and _2 carry the err_ prefix and numbered suffixes. ARCH holds
		/// "arch", a prefix of every value in this group.
		/// </summary>
		public static readonly string ARCH_SEARCH_UP = "arch_search_up";
		public static readonly string ARCH_SEARCH = "arch_search";
		public static readonly string ERR_ARCH_SEARCH_1 = "err_arch_search_1";
		public static readonly string ERR_ARCH_SEARCH_2 = "err_arch_search_2";
		public static readonly string ARCH_INFO_UP = "arch_info_up";
		public static readonly string ARCH = "arch";
		public static readonly string ARCH_USER_QUANTITY = "arch_user_quantity";
		public static readonly string ARCH_CRATION_DATE = "arch_cration_date";
		public static readonly string MAP_GO_TO_SELL_UP = "map_go_to_sell_up";
		public static readonly string MAP_GO_TO_SELL = "map_go_to_sell";
		public static readonly string ERR_MAP_GO_TO_SELL = "err_map_go_to_sell";
		public static readonly string MAP_BASE_MOVE = "map_base_move";
		public static readonly string MAP_BASE_MOVE_UNAVAILABLE = "map_base_move_unavailable";
		public static readonly string NOT_AVAILABLE = "not_available";
		public static readonly string MAP_BASE_MOVE_BUTTON = "map_base_move_button";
		/// <summary>
		/// The add and edit bookmark values pair an _up form with a bare form. BOORMARK_DEL_UP and
		/// BOORMARK_DEL hold "boormark_del_up" and "boormark_del", so a prefix test on "bookmark"
		/// does not reach these two.
		/// </summary>
		public static readonly string BOOKMARK_EDIT_UP = "bookmark_edit_up";
		public static readonly string BOOKMARK_ADD_UP = "bookmark_add_up";
		public static readonly string BOOKMARK_ADD = "bookmark_add";
		public static readonly string BOOKMARK_EDIT = "bookmark_edit";
		public static readonly string COORDINATES = "coordinates";
		public static readonly string BOOKMARK_COMMENT = "bookmark_comment";
		public static readonly string BOOKMARK_COMMENT_YOUR = "bookmark_comment_your";
		public static readonly string DELETE = "delete";
		public static readonly string ERR_BOOKMARK_LIMIT = "err_bookmark_limit";
		public static readonly string BOORMARK_DEL_UP = "boormark_del_up";
		public static readonly string BOORMARK_DEL = "boormark_del";
		public static readonly string MAP_PLAYER_CITY_DESCRIPTION = "map_player_city_description";
		public static readonly string MAP_PLAYER_CITY_YOURS = "map_player_city_yours";
		public static readonly string MAP_PLAYER_CITY_CLAN = "map_player_city_clan";
		public static readonly string REVIEW = "review";
		public static readonly string REINFORCEMENT = "reinforcement";
		public static readonly string TO_HELP = "to_help";
		public static readonly string TO_SPY = "to_spy";
		public static readonly string TO_STORM = "to_storm";
		public static readonly string MAP_PLAYER_CITY_SHIELD = "map_player_city_shield";
		public static readonly string ERR_MAP_SHIELD = "err_map_shield";
		public static readonly string ERR_MAP_OTHER_ARCH = "err_map_other_arch";
		public static readonly string CLAN_ABSENT = "clan_absent";
		/// <summary>
		/// These values share the map_depos_ prefix. MAP_MONSTER_INFO_3 sits between them but
		/// starts with map_monster_, so grouping by position in the class does not match grouping
		/// by value.
		/// </summary>
		public static readonly string MAP_DEPOS_GRAB = "map_depos_grab";
		public static readonly string MAP_DEPOS_EXTRACTION_IN_PROGRESS = "map_depos_extraction_in_progress";
		public static readonly string MAP_MONSTER_INFO_3 = "map_monster_info_3";
		public static readonly string MAP_DEPOS_FREE = "map_depos_free";
		public static readonly string MAP_DEPOS_YOURS = "map_depos_yours";
		public static readonly string MAP_DEPOS_ENEMY = "map_depos_enemy";
		public static readonly string MAP_DEPOS_ATTACK = "map_depos_attack";
		public static readonly string MAP_MONSTER_DESCR = "map_monster_descr";
		public static readonly string MAP_HERO_ENERGY_MAX = "map_hero_energy_max";
		public static readonly string MAP_HERO_ENERGY_NOT_MAX = "map_hero_energy_not_max";
		public static readonly string ADD_ENERGY_UP = "add_energy_up";
		public static readonly string AddEnergy = "add_energy";
		public static readonly string HERO_ENERGY_CURRENT = "hero_energy_current";
		public static readonly string SERIAL_ATTACK = "serial_attack";
		public static readonly string MAP_MONSTER_SERIAL_ATTACK = "map_monster_serial_attack";
		public static readonly string MAP_MONSTER_SERIAL_ATTACK_BNS = "map_monster_serial_attack_bns";
		public static readonly string MAP_MONSTER_SERIAL_TIME_REMAIN = "map_monster_serial_time_remain";
		public static readonly string ADD = "add";
		public static readonly string MAP_MONSTER_ATTACK_SIMPLE = "map_monster_attack_simple";
		public static readonly string MAP_MONSTER_ATTACK_SERIAL = "map_monster_attack_serial";
		public static readonly string MAP_MONSTER_INFO_DETAIL = "map_monster_info_detail";
		/// <summary>
		/// This value is the name itself in upper case, "MAP_MONSTER_HP", unlike its lower-case
		/// neighbours. The later const MonsterHp holds "monster_hp", a separate string. Ordinal
		/// comparison against "map_monster_hp" is false.
		/// </summary>
		public static readonly string MAP_MONSTER_HP = "MAP_MONSTER_HP";
		/// <summary>
		/// MAP_MONSTER_INFO ("map_monster_info") is a prefix of "map_monster_info_2",
		/// "map_monster_info_3" and "map_monster_info_detail". A prefix test on it matches all
		/// four.
		/// </summary>
		public static readonly string MAP_MONSTER_INFO = "map_monster_info";
		public static readonly string MAP_MONSTER_INFO_2 = "map_monster_info_2";
		/// <summary>
		/// MAP_GEMS_PRODUCTION is a prefix of the four numbered description values that follow.
		/// Appending "_descr_" plus 1 to 4 to it reproduces each: for example,
		/// "map_gems_production" + "_descr_" + 3 gives MAP_GEMS_PRODUCTION_DESCR_3's value.
		/// </summary>
		public static readonly string MAP_GEMS_PRODUCTION = "map_gems_production";
		public static readonly string MAP_GEMS_PRODUCTION_DESCR_1 = "map_gems_production_descr_1";
		public static readonly string MAP_GEMS_PRODUCTION_DESCR_2 = "map_gems_production_descr_2";
		public static readonly string MAP_GEMS_PRODUCTION_DESCR_3 = "map_gems_production_descr_3";
		public static readonly string MAP_GEMS_PRODUCTION_DESCR_4 = "map_gems_production_descr_4";
		public static readonly string BOOKMARK = "bookmark";
		public static readonly string MAP_GO_TO_SELL_2 = "map_go_to_sell_2";
		public static readonly string CLANS = "clans";
		/// <summary>
		/// MAP_MONSTER_NO_CLAN and MAP_MONSTER_NO_CLAN_2 hold "map_monster_no_clan" and
		/// "map_monster_no_clan_2". The later const MapMonsterNoClan repeats the first value.
		/// Another later const, MapMonsterNoclan2, holds "map_monster_noclan_2", with no underscore
		/// between no and clan, so it differs from MAP_MONSTER_NO_CLAN_2.
		/// </summary>
		public static readonly string MAP_MONSTER_NO_CLAN = "map_monster_no_clan";
		public static readonly string MAP_MONSTER_NO_CLAN_2 = "map_monster_no_clan_2";
		public static readonly string MAP_MONSTER_HERO_BUSY = "map_monster_hero_busy";
		public static readonly string MAP_MONSTER_HERO_BUSY_2 = "map_monster_hero_busy_2";
		public static readonly string SKILL_NEEDED = "skill_needed";
		public static readonly string MAP_MONSTER_SKILL_NEEDED = "map_monster_skill_needed";
		public static readonly string MAP_MONSTER_NEED_TO_ATTACK = "map_monster_need_to_attack";
		public static readonly string MAP_MONSTER_CLAN = "map_monster_clan";
		public static readonly string MAP_MONSTER_SKILL = "map_monster_skill";
		public static readonly string MAP_MONSTER_HERO = "map_monster_hero";
		/// <summary>
		/// These five are static but not readonly, so any code may replace their strings at run
		/// time, and later reads everywhere see the replacement. ClanShopHelp1 and ClanShopHelp2
		/// extend the const ClanShopHelp's "clan_shop_help" with a digit and no underscore.
		/// ClanShopCatHelp1 and 2 do the same on "clan_shop_cat_help".
		/// </summary>
		public static string LoyalityPointsBuy = "loyality_points_buy";
		public static string ClanShopHelp1 = "clan_shop_help1";
		public static string ClanShopHelp2 = "clan_shop_help2";
		public static string ClanShopCatHelp1 = "clan_shop_cat_help1";
		public static string ClanShopCatHelp2 = "clan_shop_cat_help2";
		public static readonly string MARCH_CREATION = "march_creation";
		public static readonly string ADD_HERO_HINT = "add_hero_hint";
		public static readonly string ADD_HERO = "add_hero";
		/// <summary>
		/// This holds "err_mach_limit", the same as the later const ErrMachLimit. MARCH_CREATION
		/// and the other march values in this block use "march", so searching for "march" does not
		/// find this one.
		/// </summary>
		public static readonly string ERR_MACH_LIMIT = "err_mach_limit";
		/// <summary>
		/// SMSUp, SMSText, SMSHelp and Send are static but not readonly. SMSText starts as
		/// "sms_text", the same as the later const SmsText. If SMSText is reassigned, the two no
		/// longer match, while SmsText, being const and copied into callers at compile time, keeps
		/// "sms_text".
		/// </summary>
		public static string SMSUp = "sms_up";
		public static string SMSText = "sms_text";
		public static string SMSHelp = "sms_help";
		public static string Send = "send";
		/// <summary>
		/// STORM_CONDITIONS_UP is followed by three numbered values and, later,
		/// STORM_CONDITIONS_HINT. All five start with "storm_conditions_", so a prefix test on that
		/// text groups them.
		/// </summary>
		public static readonly string STORM_CONDITIONS_UP = "storm_conditions_up";
		public static readonly string STORM_CONDITIONS_1 = "storm_conditions_1";
		public static readonly string STORM_CONDITIONS_2 = "storm_conditions_2";
		public static readonly string STORM_CONDITIONS_3 = "storm_conditions_3";
		public static readonly string MARCH_UNIT_OVERALL_QUANTITY = "march_unit_overall_quantity";
		public static readonly string MAP_MONSTER_MACHE_TIME_HINT = "map_monster_mache_time_hint";
		public static readonly string MARCH_CELL_QUANTITY = "march_cell_quantity";
		public static readonly string MARCH_RESOURCE_CAPACITY = "march_resource_capacity";
		public static readonly string MAP_MONSTER_MACHE_TIME = "map_monster_mache_time";
		public static readonly string CREATE_SQUAD = "create_squad";
		public static readonly string EDIT_SQUAD = "edit_squad";
		public static readonly string ERR_MARCH_UNIT_SELECTION = "err_march_unit_selection";
		public static readonly string LEFT = "left";
		public static readonly string MARCH_UNIT_SELECTION = "march_unit_selection";
		public static readonly string DISSOLVE = "dissolve";
		/// <summary>
		/// Chat, ChatClan and the three ClanAuto values are static but not readonly and can be
		/// reassigned at run time. Chat's "chat" is a prefix of ChatClan's "chat_clan", which in
		/// turn prefixes every chat_clan_ value in the class.
		/// </summary>
		public static string Chat = "chat";
		public static string ChatClan = "chat_clan";
		public static string ClanAutoPromote = "clan_auto_promote";
		public static string ClanAutoDemote = "clan_auto_demote";
		public static string ClanAutoKick = "clan_auto_kick";
		/// <summary>
		/// This holds "no_availlable_troops". The later const NO_AVAILLABLE_TROOPS_13 extends it
		/// with "_13", so a prefix test on this value matches both. Because this one is static
		/// readonly and that one const, only the second can be a case label.
		/// </summary>
		public static readonly string NO_AVAILLABLE_TROOPS = "no_availlable_troops";
		public static readonly string TROOPS_CREATE_IN_TAVERN = "troops_create_in_tavern";
		/// <summary>
		/// MARCH_CANCEL_UP holds "march_cancel_up", the same as the later const MarchCancelUp. The
		/// numbered cancel values are split between the two kinds: 3, 4 and 5 are static readonly
		/// here, while 1 and 2 are const later. Together they cover "march_cancel_1" to
		/// "march_cancel_5".
		/// </summary>
		public static readonly string MARCH_CANCEL_UP = "march_cancel_up";
		public static readonly string MARCH_CANCEL_4 = "march_cancel_4";
		public static readonly string MARCH_CANCEL_3 = "march_cancel_3";
		public static readonly string MARCH_CANCEL_5 = "march_cancel_5";
		public static readonly string RETURN = "return";
		public static readonly string ChatAuto = "chat_auto";
		/// <summary>
		/// These four are static and not readonly, like the other reassignable groups, so their
		/// strings can change at run time. ChatClanNoSms starts with chat_clan_ and is matched by
		/// any prefix test on ChatClan's value.
		/// </summary>
		public static string ClanInviteTimeError = "clan_invite_time_error";
		public static string ChatClanNoSms = "chat_clan_no_sms";
		public static string ClanConfirmText = "clan_confirm_text";
		public static string NoInvites = "no_invites";
		public static readonly string Attacked = "attacked";
		public static readonly string NOT_ENOUGH_ENERGY_UP = "not_enough_energy_up";
		public static readonly string NOT_ENOUGH_ENERGY_1 = "not_enough_energy_1";
		public static readonly string NOT_ENOUGH_ENERGY_2 = "not_enough_energy_2";
		public static readonly string NOT_ENOUGH_ENERGY_3 = "not_enough_energy_3";
		public static readonly string STORM_BEGIN_UP = "storm_begin_up";
		public static readonly string STORM_BEGIN = "storm_begin";
		public static readonly string SELECT = "select";
		public static readonly string DISCARD = "discard";
		/// <summary>
		/// MINUTES and HOURS hold plural words, while the single-letter M and H hold one letter and
		/// PerMin and Per_Hour hold per_ forms. These are five distinct values, and nothing
		/// converts between them.
		/// </summary>
		public static readonly string MINUTES = "minutes";
		public static readonly string HOURS = "hours";
		public static readonly string BATTLE_DURATION = "battle_duration";
		public static readonly string ERR_MARCH_SEND = "err_march_send";
		/// <summary>
		/// ERR_FILL_ALL_CELLS_1 and ERR_FILL_ALL_CELLS_2 carry the err_ prefix, while
		/// FILL_ALL_CELLS and FILL_ALL_CELLS_1 do not. "fill_all_cells_1" and
		/// "err_fill_all_cells_1" are therefore different strings even though both end in the same
		/// text.
		/// </summary>
		public static readonly string ERR_FILL_ALL_CELLS_1 = "err_fill_all_cells_1";
		public static readonly string BATTLES = "battles";
		public static readonly string UNIT_HEALTH = "unit_health";
		public static readonly string MAP_BASE_MOVE_CONDITIONS_1 = "map_base_move_conditions_1";
		public static readonly string MAP_BASE_MOVE_CONDITIONS_2 = "map_base_move_conditions_2";
		public static readonly string MAP_BASE_MOVE_CONDITIONS_3 = "map_base_move_conditions_3";
		public static readonly string MAP_BASE_MOVE_CONDITIONS_4 = "map_base_move_conditions_4";
		public static readonly string MAP_BASE_MOVE_CONDITIONS_HINT = "map_base_move_conditions_hint";
		public static readonly string ERR_FILL_ALL_CELLS_2 = "err_fill_all_cells_2";
		public static readonly string ERR_MAP_DEPOS_FRIEND = "err_map_depos_friend";
		public static readonly string HERO_NOT_AVAILABLE = "hero_not_available";
		public static readonly string FILL_ALL_CELLS = "fill_all_cells";
		public static readonly string NO_UNITS = "no_units";
		public static readonly string REMOVE_HERO = "remove_hero";
		public static readonly string FILL_ALL_CELLS_1 = "fill_all_cells_1";
		public static readonly string MAP_DEPOS_SHIELD = "map_depos_shield";
		public static readonly string ATTACK_UNDER_SHIELD = "attack_under_shield";
		public static readonly string ATTACK_UNDER_SHIELD_1 = "attack_under_shield_1";
		public static readonly string SHIELD_ACTIVE_TIME = "shield_active_time";
		public static readonly string BOOKMARK_EMPTY = "bookmark_empty";
		public static readonly string REPLAY = "replay";
		/// <summary>
		/// This holds "fast_attack", the same value as the later const FastAttack. One is static
		/// readonly and the other const, and they compare equal.
		/// </summary>
		public static readonly string FAST_ATTACK = "fast_attack";
		public static readonly string SQUAD_LIMIT = "squad_limit";
		public static readonly string STORM_CONDITIONS_HINT = "storm_conditions_hint";
		/// <summary>
		/// This holds "troops_deployed_hero", the same as TroopsDeployedHero declared earlier; both
		/// are static readonly. DeployedHero, a later const, holds "deployed_hero", a different
		/// string that is a suffix of this one.
		/// </summary>
		public static readonly string TROOPS_DEPLOYED_HERO = "troops_deployed_hero";
		public static readonly string BATTLE_CURRENT = "battle_current";
		public static readonly string BATTLE_ACCELERATED_HINT = "battle_accelerated_hint";
		public static readonly string BATTLE_HIDE = "battle_hide";
		/// <summary>
		/// This holds "map_monster_attack", the same as the later const MapMonsterAttack. It also
		/// equals the const MapMonster ("map_monster_") + "attack".
		/// </summary>
		public static readonly string MAP_MONSTER_ATTACK = "map_monster_attack";

		/// <summary>
		/// From here to the end, every member is const instead of static readonly. A const value is
		/// copied into each caller at compile time, so after editing one, every assembly that uses
		/// it must be recompiled, or it keeps the old text. Consts can be used as case labels and
		/// attribute arguments, and reading one never triggers the class's static initialisation.
		/// </summary>
		public const string Reward = "reward";
		public const string RewardShow = "reward_show";
		public const string RewardHide = "reward_hide";
		public const string Activated = "activated";
		public const string Deactivated = "deactivated";
		public const string SkillUpgrd = "skill_upgrd";
		public const string ResearchUpgrd = "research_upgrd";
		public const string CraftCompleted = "craft_completed";
		/// <summary>
		/// NotEnoughGemsUp and NotEnoughGems form a pair with an _up form and a bare stem rather
		/// than an _up/_text pair. ErrNotEnoughGems adds the err_ prefix to the same stem, and
		/// NotEnoughGemsVipGoldPurchase later extends it. A prefix test on "not_enough_gems"
		/// matches three of them, but not the err_ form.
		/// </summary>
		public const string NotEnoughGemsUp = "not_enough_gems_up";
		public const string NotEnoughGems = "not_enough_gems";
		public const string Items = "items";
		public const string ItemsStore = "items_store";
		public const string ItemsInventory = "items_inventory";
		public const string Chests = "chests";
		public const string Resource = "resource";
		public const string Acceleration = "acceleration";
		public const string Military = "military";
		public const string Other = "other";
		public const string ChestsOpenUp = "chests_open_up";
		public const string ChestsOpen = "chests_open";
		public const string ChestsOpenAll = "chests_open_all";
		public const string ChestsOpenOne = "chests_open_one";
		public const string ErrNotEnoughGems = "err_not_enough_gems";
		public const string ChestPrizeUp = "chest_prize_up";
		public const string ChestPrizeMultiple = "chest_prize_multiple";
		public const string ItemActivationProhibited = "item_activation_prohibited";
		public const string ItemActivationProhibitedVipPoints = "item_activation_prohibited_vip_points";
		public const string ItemApply = "item_apply";
		public const string MaxVipPoints = "max_vip_points";
		public const string BuyResources = "buy_resources";
		public const string HeroLvlIncrease = "hero_lvl_increase";
		public const string HeroLvlCurrent = "hero_lvl_current";
		public const string VipPointsAdd = "vip_points_add";
		public const string RequiredPointsToNextLvl = "required_points_to_next_lvl";
		/// <summary>
		/// This holds "not_available", the same as the earlier static readonly NOT_AVAILABLE. As a
		/// const, it can serve where NOT_AVAILABLE cannot, such as in a case label, while the two
		/// still compare equal at run time.
		/// </summary>
		public const string NotAvailable = "not_available";
		public const string VipStatusActivate = "vip_status_activate";
		public const string Active = "active";
		public const string VipStatus = "vip_status";

		public const string SpeedUpProcess = "speed_up_process";
		/// <summary>
		/// The value is "updrading_bldng", which does not match BuildingUpgradeProgress or other
		/// bldng_ values that start with bldng_. It begins with the action word rather than bldng,
		/// so a prefix test on "bldng_" misses it.
		/// </summary>
		public const string UpdradingBilding = "updrading_bldng";
		public const string MaxNameLength = "max_name_length";
		public const string Change = "change";
		public const string BuildingHp = "building_hp";
		public const string BuildingPerfomance = "building_perfomance";
		public const string BuildingCapacity = "building_capacity";
		public const string BuildingCapacityUnit = "building_capacity_unit";
		/// <summary>
		/// The value begins with "buildgin_" while its neighbours begin with "building_". A prefix
		/// test on "building_" does not match it, so it has to be compared in full.
		/// </summary>
		public const string BuildingDamagePerShot = "buildgin_damage_per_shot";
		public const string BuildingRechargePrice = "building_recharge_price";
		public const string BuildingDamage = "building_damage";
		public const string BuildingCapacityDamage = "building_capacity_damage";
		public const string BuildingBonus = "building_bonus";
		public const string BuildingParams = "bldng_params";
		public const string BuildingConstruction = "bldng_construction";
		public const string BuildingConstructionProgress = "bldng_construction_progress";
		public const string BuildingUpgrade = "bldng_upgrade";
		public const string BuildingUpgradeProgress = "bldng_upgrade_progress";
		/// <summary>
		/// BuildingChangeType and BuildingChangeTypeProgress, together with
		/// BuildingChangeTypeButton, BuildingChangeTypeText and BuildingChangeTypeRes further down,
		/// share the prefix "bldng_ch_type". The later ChangeTypeBuilding holds "ch_type_bldng"
		/// with the parts reversed, so it falls outside that prefix.
		/// </summary>
		public const string BuildingChangeType = "bldng_ch_type";
		public const string BuildingChangeTypeProgress = "bldng_ch_type_progress";
		public const string UnitGoodFor = "unit_good_for";
		public const string UnitBadFor = "unit_bad_for";
		public const string UnitCharacter = "unit_character";
		public const string ErrChangeTypeBusyBldng = "err_change_type_busy_bldng";
		public const string ErrChangeTypeLastBldng = "err_change_type_last_bldng";
		public const string TavernChangeHelp = "tavern_change_help";
		public const string HealerChangeHelp = "healer_change_help";
		public const string BuildingRadius = "building_radius";
		public const string BuildingTargets = "building_targets";
		public const string BuildingDamageType = "building_damage_type";
		public const string BuildingChangeTypeButton = "bldng_ch_type_button";
		public const string BuildingChangeTypeText = "bldng_ch_type_text";
		public const string ErrBuildingChangeTypeRes = "err_bldng_ch_type_res";
		public const string BuildingChangeTypeRes = "bldng_ch_type_res";
		public const string BuildingChangeResources = "bldng_change_res";
		public const string ChangeInstant = "change_instant";

		public const string MovingNewbieHint = "moving_newbie_hint";

		/// <summary>
		/// Quests holds "quests", a prefix of QuestsRegular, QuestsClan and QuestsVip. The singular
		/// Quest* values start with "quest_". "quests" does not begin with "quest_", so a test on
		/// "quest_" skips the plural group.
		/// </summary>
		public const string Quests = "quests";
		public const string QuestsRegular = "quests_regular";
		public const string QuestsClan = "quests_clan";
		public const string QuestsVip = "quests_vip";
		public const string QuestRefresh = "quest_refresh";
		public const string QuestType = "quest_type";
		public const string QuestTime = "quest_time";
		public const string QuestCompleted = "quest_completed";
		/// <summary>
		/// QuestCompletedHint holds "quest_completed_hint_1" and QuestCompletedHint1 holds
		/// "quest_completed_hint_1_1", so the name without a digit carries the _1 value. The first
		/// is a prefix of the second. QuestCompletedHint2 holds "quest_completed_hint_2".
		/// </summary>
		public const string QuestCompletedHint = "quest_completed_hint_1";
		public const string QuestCompletedHint1 = "quest_completed_hint_1_1";
		public const string QuestCompletedHint2 = "quest_completed_hint_2";
		public const string Perform = "perform";
		public const string SpeedUp = "speed_up";
		public const string QuestGetReward = "quest_get_reward";
		public const string QuestReward = "quest_reward";
		public const string HeroExp = "hero_exp";
		public const string QuestClanDeactivated = "quest_clan_deactivated";
		public const string HeroHomeBuilding1 = "hero_home_bldng_1";
		public const string HeroHomeBuilding2 = "hero_home_bldng_2";
		public const string HeroHomeBuilding3 = "hero_home_bldng_3";
		public const string HeroGarrisonHint = "hero_garrison_hint";
		public const string QuestCompletedItem = "quest_completed_item";
		public const string Completed = "completed";
		public const string Completed_2 = "completed_2";
		public const string Refresh = "refresh";
		public const string QuestVipDeactivated = "quest_vip_deactivated";
		public const string QuestPerforming = "quest_performing";
		public const string QuestRefreshUp = "quest_refresh_up";


		public const string VailorPoints = "vailor_points";
		public const string LoyalityPoints = "loyality_points";
		/// <summary>
		/// Level1 to Level6 hold "lvl_1" to "lvl_6", each equal to LevelName ("lvl_") + n. For
		/// example, LevelName + 4 gives "lvl_4", which equals Level4. Values for numbers above 6
		/// can be built the same way, but no field here holds them.
		/// </summary>
		public const string Level1 = "lvl_1";
		public const string Level2 = "lvl_2";
		public const string Level3 = "lvl_3";
		public const string Level4 = "lvl_4";
		public const string Level5 = "lvl_5";
		public const string Level6 = "lvl_6";

		public const string VipCompleteQuestsClan = "vip_complete_quests_clan";
		public const string VipCompleteQuestsGeneral = "vip_complete_quests_general";
		public const string VipCompleteQuestsVip = "vip_complete_quests_vip";

		public const string Forge = "forge";
		public const string BonusCraftTime = "bns_craft_lvl";
		public const string ArtifactCreation = "artif_creation";
		public const string Combine = "combine";
		public const string CombineResult = "combine_result";
		public const string ArtifactInventory = "artif_inventory";
		public const string ComponentInventory = "component_inventory";
		public const string Materials = "materials";
		public const string Material = "material";
		public const string Runes = "runes";
		public const string NoMaterials = "no_materials";
		public const string NoRunes = "no_runes";
		public const string Rares = "rares";
		public const string Cores = "cores";
		/// <summary>
		/// Core and Cores, Detail and Details, Rune and Runes, and Material and Materials are
		/// separate singular and plural values. NoRunes and NoMaterials pair with them using the
		/// no_ prefix.
		/// </summary>
		public const string Core = "core";
		public const string Details = "details";
		public const string Detail = "detail";
		public const string Rune = "rune";
		public const string MaxRuneLevel = "max_rune_lvl";
		public const string Insert = "insert";
		
		public const string UnitResurrectionHint = "unit_resurrection_hint";
		public const string Artifacts = "artifacts";
		public const string Relics = "relics";
		public const string CoresAartifacts = "cores_artifacts";
		/// <summary>
		/// NoArfit holds "no_arfit", which does not start like Artifacts' "artifacts" or
		/// ArtifactInventory's "artif_inventory". A prefix test on "artif" misses it.
		/// </summary>
		public const string NoArfit = "no_arfit";
		public const string ExtendInventory = "extend_inventory";
		public const string InventoryExtended = "inventory_extended";
		public const string ArtifInventoryCapacity = "artif_inventory_capacity";
		public const string Extend = "extend";
		public const string ArtifAll = "artif_all";
		/// <summary>
		/// Equipped holds "equipped", Equiped further down holds "equiped", and Equipped_2 holds
		/// "equipped_2". These are three distinct strings. "equipped" is a prefix of "equipped_2"
		/// but not of "equiped".
		/// </summary>
		public const string Equipped = "equipped";
		public const string BestOffer = "best_offer";
		public const string Warning = "warning";
		public const string ErrorBuildingUpgradeParallel2 = "err_bldng_upgrade_parallel_2";
		/// <summary>
		/// The value begins "buliding_", distinct from "building_" and "bldng_". Prefix tests for
		/// either of those miss it.
		/// </summary>
		public const string BuildingBuild = "buliding_bldng";
		public const string ChangeTypeBuilding = "ch_type_bldng";

		public const string Free = "free";
		public const string ResearchUpgradeProgress = "research_upgrade_progress";
		public const string PopupUpgradeTitle = "popup_upgr_up";
		public const string PopupUpgradeText = "popup_upgr_text";
		public const string UpgradeParallel = "upgrade_parallel";
		public const string UpgradeParallelUp = "upgrade_parallel_up";
		public const string CancelProcessUp = "cancel_process_up";
		public const string CancelProcess = "cancel_process";
		public const string ErrChangeName = "err_change_name";
		public const string Equiped = "equiped";
		public const string Equipped_2 = "equipped_2";
		public const string Choose = "choose";
		/// <summary>
		/// This value ends with an underscore and is completed by appending text, for example
		/// SlotType + "weapon" gives "slot_type_weapon". BuffIcon further down and MapMonster work
		/// the same way.
		/// </summary>
		public const string SlotType = "slot_type_";
		/// <summary>
		/// This holds "hero_lvl", the same value as the earlier static readonly HeroLvl.
		/// HeroLvlIncrease and HeroLvlCurrent extend that value with further words.
		/// </summary>
		public const string HeroLevel = "hero_lvl";
		/// <summary>
		/// This holds "artifact_lvl", the same value as the later ArtifactLvl. ArtifactLvl is
		/// static and not readonly, so if it is reassigned at run time, the two stop comparing
		/// equal. This const keeps "artifact_lvl" in every caller compiled against it.
		/// </summary>
		public const string ArtifactLevel = "artifact_lvl";

		public const string LevelName = "lvl_";
		public const string ArtifSetName = "artif_set_name";

		public const string Brake = "brake";
		public const string Equip = "equip";
		public const string ErrChangeAvatar = "err_change_avatar";

		public const string Skills = "skills";

		public const string HeroBonuses = "hero_bns";

		public const string HeroName = "hero_name";

		public const string HeroSkin = "hero_skin";

		public const string Preset = "preset";
		/// <summary>
		/// The name says HeroLevel, but the value is "err_helo_lvl". Code comparing text must use
		/// this value exactly, because "err_hero_lvl" is a different string.
		/// </summary>
		public const string ErrorHeroLevel = "err_helo_lvl";

		public const string HeroEnergyIncrease = "hero_energy_increase";
		/// <summary>
		/// This holds "hero_energy_current", the same as the earlier static readonly
		/// HERO_ENERGY_CURRENT. HeroEnergyIncrease and HeroEnergyMax share the "hero_energy_"
		/// prefix.
		/// </summary>
		public const string HeroEnergyCurrent = "hero_energy_current";
		public const string HeroEnergyMax = "hero_energy_max";
		public const string VipSilver = "vip_silver";
		public const string VipDescription = "vip_description";
		public const string VipLevelUp = "vip_level_up";
		public const string VipActivate = "vip_activate";
		public const string VipExtend = "vip_extend";
		public const string VipGold = "vip_gold";
		public const string VipSessionCurrent = "vip_session_current";
		public const string Day = "day";
		public const string Days = "days";
		public const string VipPoints = "vip_points";
		public const string VipSessionNextEnter = "vip_session_next_enter";
		public const string Points = "points";
		public const string VipSessionActivate = "vip_session_activate";
		public const string NewSilverVipUp = "new_silver_vip_up";
		public const string NewGoldVipUp = "new_gold_vip_up";
		public const string YouGot = "you_got";
		public const string NewVipStatus1 = "new_vip_status_1";
		public const string NewVipStatus2 = "new_vip_status_2";
		public const string VipActiveBns = "vip_active_bns";
		public const string VipDescriptionBuy = "vip_description_buy";
		public const string VipGoldPurchaseUp = "vip_gold_purchase_up";
		public const string VipGoldPurchase = "vip_gold_purchase";
		public const string NotEnoughGemsVipGoldPurchase = "not_enough_gems_vip_gold_purchase";
		public const string VipGoldBuy = "vip_gold_buy";

		public const string Encrust = "encrust";
		public const string Extract = "extract";
		public const string Bns = "bns";
		/// <summary>
		/// The name says Empty, but the value is "empy". CreationEmpty, UnitCreationEmpty and the
		/// heal and resurrection _empty values use "empty" in full, so they do not share this text.
		/// </summary>
		public const string Empty = "empy";
		public const string YouHave = "you_have";
		public const string UnitCreation = "unit_creation";
		public const string CreationEmpty = "creation_empty";
		public const string UnitCreationEmpty = "unit_creation_empty";
		public const string CreateForResources = "create_for_resources";
		public const string CreateInstant = "create_instant";
		public const string UnitCreationProcess = "unit_creation_process";
		public const string UpgradeErrorResearch = "upgrade_error_research";
		public const string UnitNoSlots = "unit_no_slots";
		public const string UnitNeedForCreate = "unit_need_for_create";
		/// <summary>
		/// Unlike the other values, this one starts with an underscore and is meant to be appended
		/// to another key. For example, "hero_name" + DescriptionPostfix gives "hero_name_des".
		/// Appending it to a value that already ends in an underscore, such as LevelName, gives
		/// "lvl__des" with two underscores.
		/// </summary>
		public const string DescriptionPostfix = "_des";

		public const string PaymentErrorUp = "payment_error_up";
		public const string PaymentError1 = "payment_error_1";
		public const string PaymentError2 = "payment_error_2";
		public const string OfferProfitable = "offer_profitable";
		public const string OfferBonusGems = "offer_bonus_gems";
		public const string Buffs = "buffs";
		public const string Boosts = "boosts";
		public const string ResProduction = "res_production";
		public const string Marches = "marches";
		public const string FoodProductionConsumption = "food_production_consumption";
		public const string ResProductionWood = "res_production_wood";
		public const string ResProductionFood = "res_production_food";
		public const string ResProductionOre = "res_production_ore";
		public const string ResProductionStone = "res_production_stone";
		public const string ResProductionGold = "res_production_gold";
		public const string UserCitySkin = "user_city_skin";
		public const string ArmyFood = "army_food";
		public const string UnitCreationBuff = "unit_creation_buff";
		public const string BldngCreationBuff = "bldng_creation_buff";
		public const string ResearchesCreationBuff = "researches_creation_buff";
		/// <summary>
		/// The value is "craft_atif_no_materials", which starts with craft_ like CraftProcess. Its
		/// middle word is atif, so searching for "artif" does not find it.
		/// </summary>
		public const string CraftNoMaterials = "craft_atif_no_materials";
		public const string GetMaterials = "get_materials";
		public const string VipCurrentPoints = "vip_current_points";
		public const string ErrorCraftParallel = "err_craft_parallel";
		public const string CraftProcess = "craft_process";

		public const string ErrorMaterialsAndRares = "err_materials_and_rares";
		public const string InfoChestsMaterialsRares = "info_chests_materials_rares";
		public const string InfoQuestsMaterialsRares = "info_quests_materials_rares";
		public const string Collapse = "collapse";
		public const string Expand = "expand";
		public const string UnitHeal = "unit_heal";

		public const string ClanHelp = "clan_help";
		public const string ClanName = "clan_name";
		public const string ClanNameHelp = "clan_name_help";
		public const string ClanFlag = "clan_flag";
		public const string ErrChangeClanEmblem = "err_change_clan_emblem";
		public const string ErrChange = "err_change";
		public const string ClanFlagChoose = "clan_flag_choose";
		public const string ClanDescripion = "clan_descripion";
		public const string ClanDescripionText = "clan_descripion_text";
		public const string ClanType = "clan_type";
		/// <summary>
		/// ClanType0, ClanType1 and ClanType2 hold "clan_type_0" to "clan_type_2", each equal to
		/// ClanType ("clan_type") + "_" + n. For example, ClanType + "_" + 1 gives "clan_type_1".
		/// </summary>
		public const string ClanType0 = "clan_type_0";
		public const string ClanType1 = "clan_type_1";
		public const string ClanType2 = "clan_type_2";
		public const string ClanRegionSelect = "clan_region_select";
		public const string ClanCreate = "clan_create";
		public const string Save = "save";
		public const string ClanRegionUp = "clan_region_up";
		public const string ClanInformation = "clan_information";
		public const string FaqFind = "faq_find";
		public const string Power = "power";
		public const string ClanPlayers = "clan_players";
		public const string ClanWall = "clan_wall";
		public const string ClanStats = "clan_stats";
		public const string ClanFight = "clan_fight";
		public const string ClanHelps = "clan_helps";
		public const string ClanShop = "clan_shop";
		public const string ClanPush = "clan_push";
		public const string ClanQuit = "clan_quit";
		/// <summary>
		/// The three flag element values put the digit before "el": "clan_flag_1el",
		/// "clan_flag_2el" and "clan_flag_3el". Building them means inserting the number between
		/// "clan_flag_" and "el", not appending it at the end. FinalView later holds
		/// "clan_flag_final", which shares only the "clan_flag_" prefix.
		/// </summary>
		public const string ClanFlag1Element = "clan_flag_1el";
		public const string ClanFlag2Element = "clan_flag_2el";
		public const string ClanFlag3Element = "clan_flag_3el";
		public const string ClanLeaveUp = "clan_leave_up";
		public const string ClanLeaveText = "clan_leave_text";
		public const string ClanLeave = "clan_leave";
		public const string ClanEdit = "clan_edit";
		public const string Join = "join";
		public const string JoinInvite = "join_invite";
		/// <summary>
		/// These four rank values share the clan_ prefix. They are distinct from the earlier static
		/// readonly ClanLead ("lead") and ClanOfficier ("officer"), which have no prefix at all.
		/// </summary>
		public const string ClanLeader = "clan_leader";
		public const string ClanCoLeader = "clan_co_leader";
		public const string ClanElder = "clan_elder";
		public const string ClanMember = "clan_member";
		public const string ClanRequestsAll = "clan_requests_all";
		public const string Accept = "accept";
		public const string PostDecline = "post_decline";
		public const string ClanWithdraw = "clan_withdraw";

		/// <summary>
		/// This const holds "clan_shop_help". The earlier reassignable ClanShopHelp1 and
		/// ClanShopHelp2 start as this value with a digit appended and no underscore.
		/// ClanShopStoryHelp1 to 3 below use the same digit-only style on "clan_shop_story_help".
		/// </summary>
		public const string ClanShopHelp = "clan_shop_help"; 
		public const string Shop = "shop";
		public const string Strategic = "strategic";
		public const string ClanShopCat = "clan_shop_cat";
		public const string ClanShopStory = "clan_shop_story";
		public const string ClanShopStoryHelp1 = "clan_shop_story_help1";
		public const string ClanShopStoryHelp2 = "clan_shop_story_help2";
		public const string ClanShopStoryHelp3 = "clan_shop_story_help3";

		public const string Date = "date";
		public const string Name = "name";
		public const string Item = "item";
		public const string ItemUsed = "item_used";
		public const string ItemBought = "item_bought";
		public const string Price = "price";
		public const string ClanRotation = "clan_rotation";
		public const string Unit = "unit";
		public const string PostOut = "post_out";
		public const string Rotation = "rotation";
		public const string PostAccept = "post_accept";
		public const string PostInNo = "post_in_no";
		public const string ClanRotationEmpty = "clan_rotation_empty";
		public const string PostOutNo = "post_out_no";

		public const string Order = "order";
		public const string Unlimit = "unlimit";
		public const string LoyalityPointsNo = "loyality_points_no";
		public const string VailorPointsNo = "vailor_points_no";
		public const string VailorPointsError = "vailor_points_error";
		public const string VailorPointsBuy = "vailor_points_buy";
		public const string VailorPointsBuyError = "vailor_points_buy_error";
		public const string FindCost = "find_cost";
		public const string NoClan = "no_clan";
		public const string WriteMessage = "write_message";
		public const string FaqSMSError = "faq_sms_error";
		public const string FaqSmsNo = "faq_sms_no";
		public const string ClanDayPoints = "clan_day_points";
		public const string ClanLoyalty = "clan_loyalty";
		public const string ClanValor = "clan_valor";
		public const string ClanHelpHelp = "clan_help_help";
		public const string ClanHelpAll = "clan_help_all";
		public const string ClanHelpsMy = "clan_helps_my";
		public const string ClanHelpText = "clan_help_text";

		public const string ClanHelpUp = "clan_help_up";
		public const string ClanBattles = "clan_battles";
		public const string ClanAttackWin = "clan_attack_win";
		public const string ClanAttackLose = "clan_attack_lose";
		public const string ClanDefenseWin = "clan_defense_win";
		public const string ClanDefenseLose = "clan_defense_lose";
		public const string ChatUp = "chat_up";
		public const string ClanHelpBilding = "clan_help_bldng";
		public const string ClanHelpKnowlage = "clan_help_knowlage";
		public const string ClanInviteRemoveError = "clan_invite_remove_error";
		public const string ClanHelpNo = "clan_help_no";
		public const string SmsTemp = "sms_temp";

		public const string LocationBuffsAll = "location_buffs_all";
		/// <summary>
		/// The four values are "gar_slot_limit_1" to "gar_slot_limit_4". They use the short gar_
		/// prefix rather than "garrison", so Garrison's "garrison" is not a prefix of them.
		/// </summary>
		public const string GarrisonSlotLimit1 = "gar_slot_limit_1";
		public const string GarrisonSlotLimit2 = "gar_slot_limit_2";
		public const string GarrisonSlotLimit3 = "gar_slot_limit_3";
		public const string GarrisonSlotLimit4 = "gar_slot_limit_4";

		/// <summary>
		/// This holds "dissolve", the same value as the earlier static readonly DISSOLVE.
		/// TroopsDissolve and its hint and question forms later start with "troops_dissolve", not
		/// with this value.
		/// </summary>
		public const string Dissolve = "dissolve";
		public const string UnitGarrisonNoUnit = "unit_gar_no_unit";
		/// <summary>
		/// This holds "max", the same value as the earlier CAPACITY. Maximum holds the longer
		/// "maximum", which starts with "max", so a prefix test on "max" matches both and also
		/// matches MaxRes, MaxVipPoints and others.
		/// </summary>
		public const string Max = "max";
		public const string Maximum = "maximum";

		public const string Menu = "menu";
		public const string HowToPlay = "how_to_play";

		public const string News = "news";
		public const string Settings = "settings";

		public const string Marks = "marks";

		public const string Healing = "healing";
		public const string Account = "account";
		public const string Conf = "conf";

		public const string ConfSound = "conf_sound";
		public const string ConfMusic = "conf_music";
		public const string ConfLanguage = "conf_language";
		public const string SelectLanguage = "select_language";

		public const string SettingsNotification = "settings_notification";
		public const string SettingsDoing = "settings_doing";
		public const string SettingsBoost = "settings_boost";
		public const string SettingsHelp = "settings_help";

		/// <summary>
		/// The name is RatingTitle, but the value "top_rating" uses the top_ prefix shared by the
		/// following Top* values. A prefix test on "top_" therefore includes it. TopWeek
		/// ("top_week") is itself a prefix of TopWeek1 to TopWeek3.
		/// </summary>
		public const string RatingTitle = "top_rating";
		
		public const string TopPlayers = "top_players";
		public const string TopClans = "top_clans";
		public const string ClanSearch = "clan_search"; 
		public const string TopGeneral = "top_general";
		public const string TopLocal = "top_local";
		public const string TopArch = "top_arch";
		/// <summary>
		/// The value "acrh" differs from Arch's "arch" and ARCH's "arch"; the two strings are not
		/// equal. TopArch holds "top_arch", which contains the arch spelling.
		/// </summary>
		public const string Acrh = "acrh"; 
		public const string TopMyHelp = "top_my_help";
		public const string TopOther = "top_other";
		public const string TopWeek = "top_week";
		public const string TopPopUp1 = "top_pop_up_1";
		public const string TopPopUp2 = "top_pop_up_2";
		public const string TopMy = "top_my";
		public const string Robbery = "robbery";
		public const string TopWeek1 = "top_week_1";
		public const string TopWeek2 = "top_week_2";
		public const string TopWeek3 = "top_week_3";

		public const string Create = "create";
		public const string Post = "post";
		public const string PostIn = "post_in";
		public const string PostSys = "post_sys";
		public const string PlayerPromoted = "player_promoted";
		public const string PlayerReduced = "player_reduced";
		public const string PlayerInvitedToClan = "player_invited_to_clan";
		public const string PlayerRequestApproved = "player_request_approved";
		public const string PlayerRequestRejected = "player_request_rejected";
		public const string PlayerExcludedFromClan = "player_excluded_from_clan";
		public const string ClanNewWallRecord = "clan_new_wall_record";
		public const string NewClanCaptain = "new_clan_captain";
		public const string CheckpointReached = "checkpoint_reached";
		public const string ClanGrabPlaceOfPower = "clan_grab_place_of_power";
		public const string PlayerLeftClan = "player_left_clan";
		public const string WallsBuildingUpgrade = "walls_bldng_upgrd";
		public const string NowYouAre = "now_you_are";
		public const string Tournament = "tournament";
		public const string GrabPlaceOfPower = "grab_place_of_power";
		
		public const string UnitHealDeleteUp = "unit_heal_delete_up";
		public const string UnitHealDelete1 = "unit_heal_delete_1";
		public const string UnitHealDelete2 = "unit_heal_delete_2";

		public const string Player = "player";
		public const string Location = "location";
		/// <summary>
		/// X and Y are single-letter names whose values are single characters. Since they are
		/// const, they can be used as case labels.
		/// </summary>
		public const string X = "х";
		public const string Y = "y";
		public const string Inactive = "inactive";
		/// <summary>
		/// This holds "no", the same value as the earlier static readonly NO. Because this one is
		/// const, it can be used in a switch, and at run time the two compare equal.
		/// </summary>
		public const string No = "no";


		/// <summary>
		/// Four characteristics groups follow, each a base value plus numbered forms with an
		/// underscore before the digit: general 1 to 3, battle 1 to 3, troops 1 to 5 and resources
		/// 1 to 5. CharacteristicsTroops6 is declared much later in the class and continues the
		/// troops numbering with "characteristics_troops_6".
		/// </summary>
		public const string CharacteristicsGeneral = "characteristics_general";
		public const string CharacteristicsGeneral1 = "characteristics_general_1";
		public const string CharacteristicsGeneral2 = "characteristics_general_2";
		public const string CharacteristicsGeneral3 = "characteristics_general_3";
		
		public const string Characteristics_Battle = "characteristics_battle";
		public const string Characteristics_Battle1 = "characteristics_battle_1";
		public const string Characteristics_Battle2 = "characteristics_battle_2";
		public const string Characteristics_Battle3 = "characteristics_battle_3";
		
		public const string Characteristics_Troops = "characteristics_troops";
		public const string Characteristics_Troops1 = "characteristics_troops_1";
		public const string Characteristics_Troops2 = "characteristics_troops_2";
		public const string Characteristics_Troops3 = "characteristics_troops_3";
		public const string Characteristics_Troops4 = "characteristics_troops_4";
		public const string Characteristics_Troops5 = "characteristics_troops_5";

		public const string Characteristics_Resources = "characteristics_resources";
		public const string Characteristics_Resources1 = "characteristics_resources_1";
		public const string Characteristics_Resources2 = "characteristics_resources_2";
		public const string Characteristics_Resources3 = "characteristics_resources_3";
		public const string Characteristics_Resources4 = "characteristics_resources_4";
		public const string Characteristics_Resources5 = "characteristics_resources_5";

		public const string RecoveryUnit = "recovery_unit";
		public const string UnitResurrection = "unit_resurrection";
		public const string HealEmpty = "heal_empty";
		public const string UnitHealEmpty = "unit_heal_empty";
		public const string HealAll = "heal_all";
		public const string AddAll = "add_all";
		public const string HealForResources = "heal_for_resources";
		public const string Heal = "heal";
		public const string HealInstant = "heal_instant";
		public const string UnitHealProcess = "unit_heal_process";
		public const string NoUnitsToHeal = "no_units_to_heal";
		public const string UnitNeedForCure = "unit_need_for_cure";
		public const string UnitResurrectionEmpty = "unit_resurrection_empty";
		public const string ResurrectionEmpty1 = "resurrection_empty_1";
		public const string ResurrectionEmpty2 = "resurrection_empty_2";
		public const string Resurrect = "resurrect";
		public const string UnitResurrectionNoUnit = "unit_resurrection_no_unit";

		/// <summary>
		/// Several values combine a subject with the bns suffix, such as "artifacts_bns",
		/// "researches_bns", "skills_bns" and "vip_bns". VipBnsIcon extends VipBns's value with
		/// "_icon". A prefix test on "vip_bns" matches both.
		/// </summary>
		public const string ArtifactsBns = "artifacts_bns";
		public const string ResearchesBns = "researches_bns";
		public const string SkillsBns= "skills_bns";
		public const string Vip = "vip";
		public const string VipBns = "vip_bns";
		public const string VipBnsIcon = "vip_bns_icon";

		public const string Map = "map";
		public const string Mail = "mail";
		public const string Store = "store";
		public const string Bank = "bank";
		public const string UnitCreateErr = "unit_create_err";
		public const string RuneChoose = "rune_choose";
		public const string EncrustSuccess = "encrust_success";
		public const string ErrorEncrust = "err_encrust";
		public const string EncrustRuneUp = "encrust_rune_up";
		public const string EncrustRune4 = "encrust_rune_4";
		public const string MakeResearch = "make_research";
		public const string Unavailable = "unavailable";
		public const string RuneSlotUnavailable = "rune_slot_unavailable";
		public const string RuneExtractPopUp = "rune_extract_up";
		public const string ExtractFreeItem = "extract_free_item";
		public const string ExtractFreeItemText = "extract_free_item_text";
		public const string ExtractFreeUp = "extract_free_up";
		public const string ExtractFree = "extract_free";
		public const string ExtractSuccessUp = "extract_success_up";
		public const string ExtractSuccess = "extract_success";
		public const string RuneInHelp1 = "rune_in_help_1";
		public const string RuneInHelp2 = "rune_in_help_2";
		public const string RuneInErr = "rune_in_err";
		public const string RuneNo = "rune_no";
		public const string ToCombine = "to_combine";
		public const string NoCores = "no_cores";
		public const string NoDetails = "no_details";
		public const string BuyMaterials = "buy_materials";
		public const string BuyRunes = "buy_runes";
		public const string BuyDatails = "buy_datails";
		public const string BuyCores = "buy_cores";
		/// <summary>
		/// The names omit the word popup, but every value here starts with "info_popup_". A prefix
		/// test on that text matches all six. InfoChestsMaterialsRares and InfoQuestsMaterialsRares
		/// earlier start with "info_" followed directly by another word, so they fall outside it.
		/// </summary>
		public const string InfoMaterialsChests = "info_popup_materials_chests";
		public const string InfoRunessChests = "info_popup_runes_chests";
		public const string InfoRunessQuests = "info_popup_runes_quests";
		public const string InfoDetailsChests = "info_popup_details_chests";
		public const string InfoCoresChests = "info_popup_cores_chests";
		public const string InfoMaterialsQuests = "info_popup_materials_quests";
		public const string CombineAll = "combine_all";
		public const string ToCombineAll = "to_combine_all";
		public const string NotEnoughComponents = "not_enough_components";
		public const string NoSelectedComponent = "no_selected_component";
		public const string ComponentOnMaxLevel = "component_on_max_level";
		public const string AddExpUp = "add_exp_up";
		public const string AddExp = "add_exp";

		public const string Profile = "profile";
		public const string ChangePlayerName = "change_player_name";
		public const string ChangeHeroSkin = "change_hero_skin";
		public const string TownHallLvl = "town_hall_lvl";
		public const string ChangeBaseName = "change_base_name";
		public const string ChangeBaseSkin = "change_base_skin";
		public const string Level = "level";

		public const string MapMonsterNoClan = "map_monster_no_clan";
		public const string Clans = "clans";
		public const string Players = "players";
		public const string PlayerNameChange = "player_name_change";
		public const string PlayerBaseNameChange = "player_base_name_change";
		public const string PlayerNameCopyFromFb = "player_name_copy_from_fb";
		public const string ErrChangeBaseName = "err_change_base_name";
		public const string EUseObsceneLanguage = "EUseObsceneLanguage";
		public const string ChangePlayerAvatar = "change_player_avatar";
		public const string PlayerAvatar = "player_avatar";
		public const string GoToCoordinates = "go_to_coordinates";
		public const string SelectPlayerAvatar = "select_player_avatar";
		public const string ErrChangePlayerAvatar = "err_change_player_avatar";
		public const string PlayerAvatarHelp = "player_avatar_help";
		public const string PlayerAvatarSelect = "player_avatar_select";
		/// <summary>
		/// This is a grid of twelve length values, with user, clan, hero and base crossed with
		/// _length, _min and _max. Each value is the subject, "_name_", then the measure: for
		/// example, "hero" + "_name_" + "min" gives HeroNameMin's "hero_name_min". MaxNameLength,
		/// declared earlier, holds "max_name_length" and falls outside the grid.
		/// </summary>
		public const string UserNameLength = "user_name_length";
		public const string ClanNameLength = "clan_name_length";
		public const string HeroNameLength = "hero_name_length";
		public const string BaseNameLength = "base_name_length";
		public const string ClanNameMin = "clan_name_min";
		public const string HeroNameMin = "hero_name_min";
		public const string BaseNameMin = "base_name_min";
		public const string UserNameMin = "user_name_min";
		public const string ClanNameMax = "clan_name_max";
		public const string HeroNameMax = "hero_name_max";
		public const string BaseNameMax = "base_name_max";
		public const string UserNameMax = "user_name_max";
		public const string PlayerMenu = "player_menu";
		public const string ClanRank = "clan_rank";
		public const string ErrSendMsgBlackList = "err_send_msg_black_list";
		public const string Unblock = "unblock";
		public const string Block = "block";
		
	
		/// <summary>
		/// ClanInvite holds "clan_invite", a prefix of ClanInviteRemoveError, ClanInviteTimeError
		/// and ClanInvitePlayer elsewhere. ErrClanInvite1 and 2 use the err_ prefix with a trailing
		/// digit after an underscore.
		/// </summary>
		public const string ClanInvite = "clan_invite";
		public const string ErrClanInvite1 = "err_clan_invite_1";
		public const string ErrClanInvite2 = "err_clan_invite_2";
		public const string Resources = "resources";
		public const string MarketMarchLimit = "market_march_limit";
		/// <summary>
		/// This holds "err_mach_limit", the same as the earlier ERR_MACH_LIMIT. ErrMarketMarchLimit
		/// later holds "err_market_march_limit", a different string.
		/// </summary>
		public const string ErrMachLimit = "err_mach_limit";
		public const string ErrClanPromote = "err_clan_promote";
		public const string ClanPromoteConfirmUp = "clan_promote_confirm_up";
		public const string ClanPromoteConfirm = "clan_promote_confirm";
		public const string ClanPromoteConfirm2 = "clan_promote_confirm_2";
		public const string ErrClanDemote = "err_clan_demote";
		public const string ClanDemoteConfirmUp = "clan_demote_confirm_up";
		public const string ErrClanPromoteMin = "err_clan_promote_min";
		public const string ClanDemoteConfirm = "clan_demote_confirm";
		public const string ClanExclude = "clan_exclude";
		public const string ErrClanExclude = "err_clan_exclude";
		public const string ClanExcludeConfirmUp = "clan_exclude_confirm_up";
		public const string ClanExcludeConfirm = "clan_exclude_confirm";
		/// <summary>
		/// The name reads Combin, but the value is "err_combine_max_level". A search for "combin"
		/// matches both, and the value is what any comparison uses.
		/// </summary>
		public const string ErrorCombinMaxLevel = "err_combine_max_level";
		public const string To = "to";
		public const string On = "on";


		public const string ChangeHeroNameSucсess = "change_hero_name_sucсess";
		public const string ChangeAvatarSucсess = "change_avatar_sucсess";

		
		/// <summary>
		/// FaqAnswer holds "faq_answer", a prefix of FaqAnswerNew, FaqAnswerClose, FaqAnswerConsid
		/// and FaqAnswerSeen, and of FaqAnswers' "faq_answers". A prefix test on "faq_answer"
		/// therefore matches six values.
		/// </summary>
		public const string FaqAnswer = "faq_answer";
		public const string FaqAnswerNew = "faq_answer_new";
		public const string FaqAnswerClose = "faq_answer_close";
		public const string FaqAnswerConsid = "faq_answer_consid";
		public const string FaqAnswerSeen = "faq_answer_seen";
		public const string Open = "open";
		public const string FaqAsk = "faq_ask";

		public const string Faq = "faq";
		public const string Answer = "answer";
		public const string FaqAnswers = "faq_answers";
		public const string FaqTheme = "faq_theme";
		public const string FaqThemeHelp = "faq_theme_help";
		public const string FaqDesc = "faq_desc";
		public const string FaqDescHelp = "faq_desc_help";
		public const string FaqThemeError = "faq_theme_error";
		public const string FaqDescError = "faq_desc_error";

		public const string Exp = "exp";
		public const string Food = "food";
		public const string General = "general";
		public const string Hourly = "hourly";
		public const string WithoutConsumption = "without_consumption";
		public const string WithConsumption = "with_consumption";
		public const string FoodConsumption = "food_consumption";
		public const string Stone = "stone";
		public const string Capacity = "capacity";
		public const string Bonuses = "bonuses";
		public const string Skill = "skill";
		public const string Artifact = "artifact";
		public const string Bldngs = "bldngs";
		public const string Bldng = "bldng";
		public const string Production = "production";
		public const string Consumption = "consumption";
		
		/// <summary>
		/// AttacksWinDefeat starts with AttacksWin's "attacks_win", so a prefix test on that value
		/// matches both. The same nesting holds for DefenceWin and DefenceWinDefeat, and for
		/// ReinforcementWin and ReinforcementWinDefeat.
		/// </summary>
		public const string AttacksOverall = "attacks_overall";
		public const string AttacksWin = "attacks_win";
		public const string AttacksDefeat = "attacks_defeat";
		public const string AttacksWinDefeat = "attacks_win_defeat";

		public const string UnitDefence = "unit_defence";
		public const string DefenceOverall = "defence_overall";
		public const string Defeat = "defeat";
		public const string WinDefeat = "win_defeat";

		public const string SpyOverall = "spy_overall";

		public const string ReinforcementBattles = "reinforcement_battles";
		public const string ReinforcementWin = "reinforcement_win";
		public const string ReinforcementDefeat = "reinforcement_defeat";
		public const string ReinforcementWinDefeat = "reinforcement_win_defeat";
		public const string ReinforcementLost = "reinforcement_lost";
		public const string ReinforcementKilled = "reinforcement_killed";

		public const string ItemsQuantity = "items_quantity";
		public const string MaterialsQuantity = "materials_quantity";
		public const string RunesQuantity = "runes_quantity";
		
		public const string SkillsOpened = "skills_opened";

		/// <summary>
		/// Several capacity values share the "_capacity" ending and differ in the first word:
		/// tavern, marquee, healer and guild. MarqueeUnitCapacity and MarqueeMarchCapacity both
		/// start with "marquee_", so a suffix test on "unit_capacity" separates them.
		/// </summary>
		public const string BldngHealer = "bldng_healer";
		public const string HealerSentUnits = "healer_sent_units";
		public const string TavernUnitCapacity = "tavern_unit_capacity";
		public const string MarqueeUnitCapacity = "marquee_unit_capacity";
		public const string MarqueeMarchCapacity = "marquee_march_capacity";
		public const string HealerUnitCapacity = "healer_unit_capacity";
		
		public const string GuildUnitCapacity = "guild_unit_capacity";
		public const string ArchSearchRadius = "arch_search_radius";
		
		public const string Caravans = "caravans";
		public const string MarketCapacity = "market_capacity";
		public const string MarketResourceTax = "market_resource_tax";
		public const string PowerTotal = "power_total";
		public const string Troops = "troops";
		public const string MarketResourceHelp = "market_resource_help";

		public const string CaravansSentRecieved = "caravans_sent_recieved";
		public const string ClanHelpQuantitySent = "clan_help_quantity_sent";
		public const string CaravansResourcesSent = "caravans_resources_sent";
		public const string ClanHelpQuantityRecieved = "clan_help_quantity_recieved";

		public const string ResourcesProduced = "resources_produced";
		public const string ResourcesSpent = "resources_spent";
		public const string ResourcesProducedLocation = "resources_produced_location";
		public const string ResourcesProducedDepos = "resources_produced_depos";
		public const string ResourcesStolen = "resources_stolen";
		public const string ResourcesLost = "resources_lost";

		/// <summary>
		/// The produced, spent and location values for the five resources are spread over several
		/// blocks. For example, FoodProduced and WoodProduced are here, while OreSpent and
		/// GoldProducedLocation are further down. Each value is the resource name followed by
		/// _produced, _spent or _produced_location, so "ore" + "_produced_location" gives
		/// OreProducedLocation's value.
		/// </summary>
		public const string FoodProduced = "food_produced";
		public const string WoodProduced = "wood_produced";
		public const string OreProduced = "ore_produced";
		public const string StoneProduced = "stone_produced";
		public const string GoldProduced = "gold_produced";
		public const string FoodSpent = "food_spent";
		public const string Spent = "spent";
		public const string FoodProducedLocation = "food_produced_location";
		public const string WoodProducedLocation = "wood_produced_location";
		public const string FoodProducedDepos = "food_produced_depos";
		public const string Depos = "depos";
		public const string FoodStolen = "food_stolen";

		public const string DefenceWin = "defence_win";
		public const string DefenceDefeat = "defence_defeat";
		public const string DefenceWinDefeat = "defence_win_defeat";

		public const string WoodSpent = "wood_spent";
		public const string OreSpent = "ore_spent";
		public const string StoneSpent = "stone_spent";
		public const string GoldSpent = "gold_spent";
		public const string OreProducedLocation = "ore_produced_location";
		public const string StoneProducedLocation = "stone_produced_location";
		public const string GoldProducedLocation = "gold_produced_location";

		public const string YourTroops = "your_troops";
		public const string TroopsOnLocation = "troops_on_location";
		public const string YourTroopsHint = "your_troops_hint";
		public const string NoUnits = "no_units";
		public const string TroopsAll = "troops_all";
		public const string ReinforcementFrom = "reinforcement_from";

		/// <summary>
		/// Many march values here follow the pattern "march_" + action + target, with an optional
		/// "_return". For example, "march_attack_monster" + "_return" gives
		/// MarchAttackMonsterReturn's value. The resource help ones spell recource in their values,
		/// so they must be compared with that spelling.
		/// </summary>
		public const string MarchesHint = "marches_hint";
		public const string NoMarches = "no_marches";
		public const string TroopsMarch = "troops_march";
		public const string MarchAttackPlayer = "march_attack_player";
		public const string MarchAttackPlayerReturn = "march_attack_player_return";
		public const string MarchAttackStormPlayer = "march_attack_storm_player";
		public const string MarchAttackStormPlayerReturn = "march_attack_storm_player_return";
		public const string MarchAttackStorm = "march_attack_storm";
		public const string MarchAttackDepos = "march_attack_depos";
		public const string MarchAttackDeposReturn = "march_attack_depos_return";
		public const string MarchAttackMonster = "march_attack_monster";
		public const string MarchAttackMonsterReturn = "march_attack_monster_return";
		public const string MarchSpyPlayer = "march_spy_player";
		public const string MarchReinforcementPlayer = "march_reinforcement_player";
		public const string MarchRecourceHelpPlayer = "march_recource_help_player";
		public const string MarchRecourceHelpReturn = "march_recource_help_return";
		public const string MarchRecourceHelp = "march_recource_help";
		public const string MarchSpeedUp = "march_speed_up";
		/// <summary>
		/// This holds "march_cancel_up", the same as the earlier static readonly MARCH_CANCEL_UP.
		/// MarchCancel1 and MarchCancel2 continue the numbered family that MARCH_CANCEL_3 to 5
		/// began earlier.
		/// </summary>
		public const string MarchCancelUp = "march_cancel_up";
		public const string MarchCancel1 = "march_cancel_1";
		public const string MarchCancel2 = "march_cancel_2";
		public const string MarchDetail = "march_detail";
		public const string HeroIsAbsent = "hero_is_absent";
		public const string HeroIsAbsentHint = "hero_is_absent_hint";

		public const string TroopsQuantityOverall = "troops_quantity_overall"; 
		public const string TroopsQuantityPlayer = "troops_quantity_player";

		public const string GarrisonsHint = "garrisons_hint";
		public const string GarrisonsAbsent = "garrisons_absent";
		public const string TroopsGarrisons = "troops_garrisons";
		public const string TroopsQuantity = "troops_quantity";
		public const string Retreat = "retreat";
		public const string MarchReinforcementRetreat = "march_reinforcement_retreat";
		public const string MarchReinforcementSendBack = "march_reinforcement_send_back";
		public const string GarrisonDetail = "garrison_detail";

		public const string MarchInBattle = "march_in_battle";
		public const string MarchMonsterInBattle = "march_monster_in_battle";
		public const string MarchAttackStormParticipantPlayer = "march_attack_storm_participant_player";

		public const string EnemyMarch = "enemy_march";
		public const string EnemyStorm = "enemy_storm";
		public const string Unknown = "unknown";
		public const string EnemyMarchHint1 = "enemy_march_hint_1";
		public const string EnemyMarchHint = "enemy_march_hint";
		public const string EnemyMarchHint2 = "enemy_march_hint_2";
		/// <summary>
		/// The five numbered values "enemy_march_unit_quantity_1" to "_5" share one prefix.
		/// Appending an underscore and a number from 1 to 5 to "enemy_march_unit_quantity"
		/// reproduces each of them.
		/// </summary>
		public const string EnemyMarchUnitQuantity1 = "enemy_march_unit_quantity_1";
		public const string EnemyMarchUnitQuantity2 = "enemy_march_unit_quantity_2";
		public const string EnemyMarchUnitQuantity3 = "enemy_march_unit_quantity_3";
		public const string EnemyMarchUnitQuantity4 = "enemy_march_unit_quantity_4";
		public const string EnemyMarchUnitQuantity5 = "enemy_march_unit_quantity_5";
		public const string NoBonuses = "no_bonuses";
		public const string EnemyMarchHint3 = "enemy_march_hint_3";	
		public const string EnemyMarchHint4 = "enemy_march_hint_4";	
		public const string Garrisons = "garrisons";
		public const string ErrReinforcementRetreatBaseUnderAttack = "err_reinforcement_retreat_base_under_attack";
		public const string ErrReinforcementSendBackBaseUnderAttack = "err_reinforcement_send_back_base_under_attack";
		public const string StormInitiator = "storm_initiator";
		public const string StormParticipant = "storm_participant";
		/// <summary>
		/// This holds "fast_attack", the same as the earlier FAST_ATTACK.
		/// </summary>
		public const string FastAttack = "fast_attack";

		public const string MarchWaitingForBattle = "march_waiting_for_battle";

		public const string Market = "market";
		public const string MarketSelectClanMember = "market_select_clan_member";
		public const string MarketNoClan = "market_no_clan";
		public const string ErrMarketMarchLimit = "err_market_march_limit";
		public const string MarketNoClanMembers = "market_no_clan_members";
		public const string MarketResourceHelpClanMember1 = "market_resource_help_clan_member_1";
		/// <summary>
		/// This holds "map_monster_mache_time", the same as the earlier MAP_MONSTER_MACHE_TIME. It
		/// also equals MapMonster + "mache_time".
		/// </summary>
		public const string MapMonsterMacheTime = "map_monster_mache_time";
		public const string MarketResourceSelected = "market_resource_selected";
		public const string MarketResourceToSend = "market_resource_to_send";
		public const string MarketIncreaseMaxQuantity = "market_increase_max_quantity";
		public const string ErrMarchBaseUnderAttack = "err_march_base_under_attack";
		public const string ErrMarchDifferentClan = "err_march_different_clan";
		public const string ErrMarketResourceEmpty = "err_market_resource_empty";
		public const string MaxLvlReached = "max_lvl_reached";

		public const string BattleReports = "battle_reports";
		public const string MailSms = "mail_sms";
		public const string MailSmsOne = "mail_sms_one";
		public const string SmsText = "sms_text";
		public const string Ago = "ago";
		public const string MailNoReport = "mail_no_report";
		public const string MailNoSms = "mail_no_sms";

		public const string Reinforcements = "reinforcements";
		public const string ReinforcementsHint = "reinforcements_hint";
		public const string ReinforcementsAbsent = "reinforcements_absent";
		public const string TroopsReinforcements = "troops_reinforcements";
		public const string ReinforcementSendBack = "reinforcement_send_back";
		public const string SendBack = "send_back";
		public const string ReinforcementDetail = "reinforcement_detail";

		public const string Experience = "experience";

		public const string Navigator = "navigator";
		public const string SelectIslandType = "select_island_type";
		public const string PlayerIsland = "player_island";
		public const string SelectIslandLvl = "select_island_lvl";
		public const string NavigatorNoBases = "navigator_no_bases";
		public const string Distance = "distance";
		public const string Captured = "captured";
		public const string SearchRadius = "search_radius";
		public const string ObjectsFound = "objects_found";
		public const string IslandType = "island_type";
		public const string Monster = "monster";
		public const string IslandLvl = "island_lvl";
		public const string AllLevels = "all_levels";
		public const string Levels = "levels";
		public const string Free1 = "free_1";

		/// <summary>
		/// The depo values start with "map_depo_", without the s used by the earlier static
		/// readonly "map_depos_" values. A prefix test on "map_depos_" misses all of these.
		/// MapDepoCrystal1 and 2 append the digit with no underscore, unlike the underscored
		/// numbering elsewhere.
		/// </summary>
		public const string MapBasePlayer = "map_base_player";
		public const string MapDepoFood = "map_depo_food";
		public const string MapDepoWood = "map_depo_wood";
		public const string MapDepoIron = "map_depo_iron";
		public const string MapDepoStone = "map_depo_stone";
		public const string MapDepoGold = "map_depo_gold";
		public const string MapDepoNpc = "map_depo_npc";
		public const string MapNpc = "map_npc";
		public const string MapDepoCrystal1 = "map_depo_crystal1";
		public const string MapDepoCrystal2 = "map_depo_crystal2";


		public const string Repair = "repair";

		public const string Row = "row";
		public const string Events = "events";
		public const string EventMonsterDescr = "event_monster_descr";
		public const string TimeLeft = "time_left";

		public const string CompetitionYourLeague = "competition_your_league";

		public const string EventClan = "event_clan";

		public const string EventPersonal = "event_personal";
		public const string EventStatusExpected = "event_status_expected";
		public const string EventStatusActive = "event_status_active";
		public const string EventStatusEnded = "event_status_ended";
		public const string EventTimeToStart = "event_time_to_start";
		public const string EventTimeToFinish = "event_time_to_finish";
		public const string EventEnded = "event_ended";
		
		public const string EventsActive = "events_active";
		public const string EventsExpected = "events_expected";
		public const string EventsEnded = "events_ended";
		
		public const string Rating = "rating"; 
		public const string EventTimeToStart2 = "event_time_to_start_2";
		public const string EventTimeToFinish2 = "event_time_to_finish_2";
		public const string EventClanWarning = "event_clan_warning";
		public const string EventNoClan = "event_no_clan";
		
		public const string EventPersonalDescr = "event_personal_descr";
		public const string EventClanDescr = "event_clan_descr";
		
		public const string EventPointsDescrPersonal = "event_points_descr_personal";
		public const string EventPointsDescrClan = "event_points_descr_clan";
		
		public const string Achievements = "achievements";
		public const string AchievementsClan = "achievements_clan";
		
		/// <summary>
		/// EventLeague1 to EventLeague6 hold "event_league_1" to "event_league_6".
		/// EventYourLeague's "event_your_league" shares only "event_", so a prefix test on
		/// "event_league" picks out just the six numbered leagues.
		/// </summary>
		public const string EventYourLeague = "event_your_league";
		public const string EventLeague1 = "event_league_1";
		public const string EventLeague2 = "event_league_2";
		public const string EventLeague3 = "event_league_3";
		public const string EventLeague4 = "event_league_4";
		public const string EventLeague5 = "event_league_5";
		public const string EventLeague6 = "event_league_6";
		
		public const string EventPoints = "event_points";
		public const string EventPointsClan = "event_points_clan";
		
		public const string Leagues = "leagues";
		
		public const string EventRatingPlace = "event_rating_place";
		public const string EventIsNotStarted = "event_is_not_started";
		public const string EventLeagueNoPlayers = "event_league_no_players";
		
		public const string Gems = "gems";
		public const string ClanMembersPoints = "clan_members_points";
		public const string ClanPlayersWithoutPoints = "clan_players_without_points";
		public const string ClanMembersNoPoints = "clan_members_no_points";
		
		public const string Monsters = "monsters";
		public const string EventsMonstersDescr = "events_monsters_descr";
		public const string EventsMonstersDescr1 = "events_monsters_descr_1";
		public const string EventsBuffsDescr = "events_buffs_descr";

		public const string CreateUnits = "create_units";
		public const string ResurrectUnits = "resurrect_units";
		public const string AttackSuccessful = "attack_successful";
		public const string AttackUnsuccessful = "attack_unsuccessful";
		public const string DefenceSuccessful = "defence_successful";
		public const string DefenceUnsuccessful = "defence_unsuccessful";
		public const string StormSuccessful = "storm_successful";
		public const string StormUnsuccessful = "storm_unsuccessful";
		public const string SpySuccessful = "spy_successful";
		public const string SpyUnsuccessful = "spy_unsuccessful";
		public const string SpyExposure = "spy_exposure";
		public const string ReinforcementSend2 = "reinforcement_send_2";
		public const string ReinforcementReturned = "reinforcement_returned";
		public const string ReinforcementUnsuccessful = "reinforcement_unsuccessful";
		public const string ResourceRecievedUp = "recource_recieved_up";
		public const string ResourceSendUnsuccessful = "recource_send_unsuccessful";
		public const string ResourceCollectedSuccessful = "recource_collected_successful";
		public const string ResourceCollectedUnsuccessful = "recource_collection_unsuccessful";
		public const string MonsterAttack = "monster_attack";
		public const string MonsterDestroyed = "monster_destroyed";
		public const string MonsterAttackUnsuccessful = "monster_attack_unsuccessful";
		public const string TroopsInReinforcement = "troops_in_reinforcement";
		/// <summary>
		/// This holds "coordinates", the same as the earlier static readonly COORDINATES.
		/// GoToCoordinates' "go_to_coordinates" ends with that text.
		/// </summary>
		public const string Coordinates = "coordinates";

		public const string PowerLost = "power_lost";
		public const string HeroAbsent = "hero_absent";
		public const string ExpBattle = "exp_battle";
		public const string TroopsLostTotal = "troops_lost_total";
		public const string NoTroops = "no_troops";
		public const string TroopsPlayer = "troops_player";

		public const string PlayerBonus = "player_bns";
		public const string BonusesAttackDefeat = "bns_attack_defeat";
		public const string NoBns = "no_bns";
		public const string AttackPlayer = "attack_player";
		public const string DefencePlayer = "defence_player";
		public const string ReportFull = "report_full";
		public const string ReportShort = "report_short";
		public const string PlayerSpy = "player_spy";
		public const string EnemyResources = "enemy_recources";
		public const string EnemyTroops = "enemy_troops";
		public const string SpyPerformed = "spy_performed";

		/// <summary>
		/// These err_march_ values extend the err_ family. ErrorMarchDifferntClanAssault shortens
		/// different to dif in its value, "err_march_dif_clan_assault", so searching for the name's
		/// wording does not find the value.
		/// </summary>
		public const string ErrorMarchShield = "err_march_shield";
		public const string ErrorMarchBaseRelocated = "err_march_base_relocated";
		public const string ErrorMarchSameClan = "err_march_same_clan";
		public const string ErrorMarchAssaultDiscarted = "err_march_assault_discarted";
		public const string ErrorMarchDifferntClanAssault = "err_march_dif_clan_assault";
		public const string ErrorStormTargetUnavaillable = "err_storm_target_unavaillable";
		public const string ErrorMarchAssaultKicked = "err_march_assault_kicked";

		public const string ErrorMarchStarted = "err_march_started";
		public const string MarchResult = "march_result";
		/// <summary>
		/// This holds "err_march_general", the same value as ErrorMarchGeneral a little further
		/// down. Both are const, so putting both as case labels in one switch is a compile error
		/// for a duplicate label. ErrorMarchGeneral2 holds the distinct "err_march_general_2".
		/// </summary>
		public const string ErrMarchGeneral = "err_march_general";
		public const string Reinforcement_Arrived2 = "reinforcement_arrived_2";
		public const string ReinforcementBackToBase = "reinforcement_back_to_base";

		public const string ReinforcementSender = "reinforcement_sender";
		public const string ReinforcementReceiver = "reinforcement_receiver";

		public const string ExpBattleReinfercement = "exp_battle_reinfercement";

		public const string BonusSender = "bns_sender";
		public const string BonusReciever = "bns_reciever";
		public const string BonusRecieverUnavailable = "bns_reciever_unavailable";

		public const string ErrorMarchDifferentClanTroops1 = "err_march_dif_clan_troops_1";
		public const string ErrorMarchNoCapacity2 = "err_march_no_capacity_2";
		public const string ErrorMarchGeneral2 = "err_march_general_2";


		public const string ResourceRecieved = "recource_recieved";
		public const string Recieved = "recieved";
		public const string ResourceSender = "recource_sender";
		public const string ResourceReciever = "recource_receiver";
		public const string ErrorMarchDifClanRes = "err_march_dif_clan_res";
		public const string ErrorMarchGeneral = "err_march_general";
		public const string ErrorMarchClanMate = "err_march_clanmate";

		/// <summary>
		/// The name is Resouces, but the value is "recouces". Code must compare against that exact
		/// text. The earlier const Resources holds "resources".
		/// </summary>
		public const string Resouces = "recouces";
		public const string ResourceCollected = "recource_collected";
		public const string TroopsLost = "troops_lost";
		public const string RecourceCollectingAttacked = "recource_collecting_attacked";
		public const string RecourceCollectingNotAttacked = "recource_collecting_not_attacked";
		public const string ErrorMarchDepositeEmpty = "err_march_depos_empty";
		public const string ErrorMarchNpcSelfdestructed = "err_march_npc_selfdestructed";
		public const string DeposBaseCaptured = "depos_base_captured";
		public const string ErrorMarchSpyEmplyDepos = "err_march_spy_emply_depos";

		public const string BattleResult = "battle_result";

		public const string Energy = "energy";
		public const string MonsterHp = "monster_hp";
		public const string MonsterRegularHits = "monster_regular_hits";
		public const string MonsterCriticalHits = "monster_critical_hits";
		public const string BonusAttackMonster = "bns_attack_monster";

		public const string ErrorMarchNoClan = "err_march_no_clan";
		public const string ErrorMarchNoSkill = "err_march_no_skill";
		public const string ErrorMarchTargetDefeated = "err_march_target_defeated";
		public const string ErrorMarchHeroEnergy = "err_march_hero_energy";

		public const string DonateSuccessful = "donate_successful";

		public const string MaxRes = "max_res";
		public const string BattleRecourceCollected = "battle_recource_collected";
		public const string BattleRecourceLost = "battle_recource_lost";
		
		
		public const string BuildingRating = "building_rating";
		public const string BuildingExp = "building_exp";
		public const string Battle = "battle";
		
		public const string DailyRewardUp = "daily_reward_up";
		public const string DailyReward = "daily_reward";
		public const string DailyRewardDay = "daily_reward_day";
		
		public const string CaptainChestUp = "captain_chest_up";
		public const string CaptainChestTimeToOpen = "captain_chest_time_to_open";
		
		public const string RepairBldngUp = "repair_bldng_up";
		public const string RepairBldng = "repair_bldng";
		
		public const string ArchChangeUp = "arch_change_up";
		
		public const string ArchChange = "arch_change";
		
		
		public const string DecideLater = "decide_later";
		public const string Refuse = "refuse";
		public const string Transfer = "transfer";

		public const string TransferBaseUp = "transfer_base_up";
		public const string TransferBase = "transfer_base";
		public const string TransferBaseNeed = "transfer_base_need";
		public const string TransferBase1 = "transfer_base_1";
		public const string TransferBase2 = "transfer_base_2";
		
		public const string ErrTransferBase = "err_transfer_base";

		public const string UnilHeal = "unil_heal";
		public const string SelfDestroyed = "self_destroyed";
		public const string AddedToInventory = "added_to_inventory";
		public const string Broke = "broke";
		
		public const string Quest = "quest";
		public const string MessageSupportRecieved = "message_support_recieved";
		public const string MessageRecieved = "message_recieved";

		public const string Achievement = "achievement";
		public const string Mission = "mission";
		
		public const string MarqueeDescription = "marquee_description";

		public const string MoreInfo = "more_info";
		
		public const string Storm = "storm";
		public const string StormParticipantsQuantity = "storm_participants_quantity";
		public const string TroopsTotalQuantity = "troops_total_quantity";
		public const string StormTimeToStart = "storm_time_to_start";
		public const string Start = "start";
		public const string StormTimeToTravel = "storm_time_to_travel";
		public const string StormSlotEmpty = "storm_slot_empty";
		public const string Participate = "participate";
		public const string StormSlotBlocked = "storm_slot_blocked";
		public const string Unlock = "unlock";
		public const string StormSlotHint1 = "storm_slot_hint_1";
		public const string StormSlotHint2 = "storm_slot_hint_2";
		public const string StormSlotKickPlayerHint = "storm_slot_kick_player_hint";
		public const string StormSlotSelfKickHint = "storm_slot_self_kick_hint";
		public const string Withdraw = "withdraw";
		public const string StormCancel = "storm_cancel";
		
		public const string ErrMarchLocationMoved = "err_march_location_moved";
		public const string StormForceStart = "storm_force_start";

		public const string MarchSlotUnlockUp = "march_slot_unlock_up";
		public const string MarchSlotUnlock = "march_slot_unlock";

		public const string StormForceStartAvaillable = "storm_force_start_availlable";
		public const string StormUnitsRequiredToForceStart = "storm_units_required_to_force_start";
		public const string ErrStormUnitsRequiredToForceStart = "err_storm_units_required_to_force_start";

		/// <summary>
		/// This holds "err_storm_target_unavaillable", the same as the earlier const
		/// ErrorStormTargetUnavaillable. Both are const, so they cannot both be case labels in one
		/// switch.
		/// </summary>
		public const string ErrStormTargetUnavaillable = "err_storm_target_unavaillable";

		public const string NonActivated = "nonactivated";
		public const string ItemsNo = "items_no";
		public const string VipGoldHelp = "vip_gold_help";
		public const string VipDescription10 = "vip_description_10";

		public const string ItemReplace = "item_replace";
		public const string ItemReplaceConfirm = "item_replace_confirm";

		/// <summary>
		/// HeroItem1 to HeroItem11 hold "hero_item_1" to "hero_item_11". "hero_item_1" is a prefix
		/// of "hero_item_10" and "hero_item_11", so StartsWith on the first matches three values.
		/// Only an exact comparison isolates it.
		/// </summary>
		public const string HeroItem1 = "hero_item_1";
		public const string HeroItem2 = "hero_item_2";
		public const string HeroItem3 = "hero_item_3";
		public const string HeroItem4 = "hero_item_4";
		public const string HeroItem5 = "hero_item_5";
		public const string HeroItem6 = "hero_item_6";
		public const string HeroItem7 = "hero_item_7";
		public const string HeroItem8 = "hero_item_8";
		public const string HeroItem9 = "hero_item_9";
		public const string HeroItem10 = "hero_item_10";
		public const string HeroItem11 = "hero_item_11";
		public const string HeroAvatarName = "hero_avatar_name";
		public const string Researched = "researched";


		public const string Weapon = "weapon";
		public const string Shield = "shield";
		public const string Gloves = "gloves";
		public const string Belt = "belt";
		public const string Accessory = "accessory";
		public const string Cloak = "cloak";
		public const string Amulet = "amulet";
		public const string Feet = "feet";
		public const string Bracers = "bracers";
		public const string Armor = "armor";
		public const string Helmet = "helmet";


		public const string HeroClonHint1 = "hero_clon_hint_1";
		public const string HeroClonHint2 = "hero_clon_hint_2";

		/// <summary>
		/// The tutorial values run "tutorial1" to "tutorial16" and "tutorial20" to "tutorial28",
		/// with no separator before the number. TutorialEnemyBase and TutorialEnemy keep a capital
		/// E inside the value. "tutorialEnemy" is a prefix of "tutorialEnemyBase".
		/// </summary>
		public const string Tutorial1 = "tutorial1";
		public const string Tutorial2 = "tutorial2";
		public const string Tutorial3 = "tutorial3";
		public const string Tutorial4 = "tutorial4";
		public const string Tutorial5 = "tutorial5";
		public const string Tutorial6 = "tutorial6";
		public const string Tutorial7 = "tutorial7";
		public const string Tutorial8 = "tutorial8";
		public const string Tutorial9 = "tutorial9";
		public const string Tutorial10 = "tutorial10";
		public const string Tutorial11 = "tutorial11";
		public const string Tutorial12 = "tutorial12";
		public const string Tutorial13 = "tutorial13";
		public const string Tutorial14 = "tutorial14";
		public const string Tutorial15 = "tutorial15";
		public const string Tutorial16 = "tutorial16";
		public const string Tutorial20 = "tutorial20";
		public const string Tutorial21 = "tutorial21";
		public const string Tutorial22 = "tutorial22";
		public const string Tutorial23 = "tutorial23";
		public const string Tutorial24 = "tutorial24";
		public const string Tutorial25 = "tutorial25";
		public const string Tutorial26 = "tutorial26";
		public const string Tutorial27 = "tutorial27";
		public const string Tutorial28 = "tutorial28";
		public const string TutorialEnemyBase = "tutorialEnemyBase";
		public const string TutorialEnemy = "tutorialEnemy";

		public const string CRAFT_MAT_HELP1 = "craft_mat_help1";
		public const string CRAFT_MAT_HELP2 = "craft_mat_help2";

		/// <summary>
		/// The Notif_ fields are declared in no numeric order, but together they cover every
		/// two-digit number from 01 to 49 exactly once. Each value is "notif_" plus the number
		/// padded to two digits, so "notif_" + 5.ToString("D2") gives "notif_05", which equals
		/// Notif_05.
		/// </summary>
		public const string Notif_43 = "notif_43";
		public const string Notif_48 = "notif_48";
		public const string Notif_45 = "notif_45";
		public const string Notif_46 = "notif_46";
		public const string Notif_40 = "notif_40";
		public const string Notif_16 = "notif_16";
		public const string Notif_36 = "notif_36";
		public const string Notif_35 = "notif_35";
		public const string Notif_37 = "notif_37";
		public const string Notif_01 = "notif_01";
		public const string Notif_23 = "notif_23";
		public const string Notif_20 = "notif_20";
		public const string Notif_11 = "notif_11";
		public const string Notif_22 = "notif_22";
		public const string Notif_14 = "notif_14";
		public const string Notif_32 = "notif_32";
		public const string Notif_19 = "notif_19";
		public const string Notif_18 = "notif_18";
		public const string Notif_03 = "notif_03";
		public const string Notif_29 = "notif_29";
		public const string Notif_49 = "notif_49";
		public const string Notif_25 = "notif_25";
		public const string Notif_30 = "notif_30";
		public const string Notif_09 = "notif_09";
		public const string Notif_39 = "notif_39";
		public const string Notif_27 = "notif_27";
		public const string Notif_26 = "notif_26";
		public const string Notif_33 = "notif_33";
		public const string Notif_15 = "notif_15";
		public const string Notif_13 = "notif_13";
		public const string Notif_12 = "notif_12";
		public const string Notif_31 = "notif_31";
		public const string Notif_24 = "notif_24";
		public const string Notif_28 = "notif_28";
		public const string Notif_10 = "notif_10";
		public const string Notif_04 = "notif_04";
		public const string Notif_47 = "notif_47";
		public const string Notif_44 = "notif_44";
		public const string Notif_08 = "notif_08";
		public const string Notif_34 = "notif_34";
		public const string Notif_05 = "notif_05";
		public const string Notif_02 = "notif_02";
		public const string Notif_07 = "notif_07";
		public const string Notif_06 = "notif_06";
		public const string Notif_21 = "notif_21";
		public const string Notif_17 = "notif_17";
		public const string Notif_38 = "notif_38";
		public const string Notif_42 = "notif_42";
		public const string Notif_41 = "notif_41";

		/// <summary>
		/// BuffIcon ends with an underscore for appending. For example, BuffIcon + "gold" gives
		/// "buff_icon_gold". BnsForUpgrd holds "bns_for_upgrd", and its ten numbered forms are that
		/// value + "_" + n: for example, "bns_for_upgrd" + "_" + 7 gives BnsForUpgrd7's value.
		/// </summary>
		public const string BuffIcon = "buff_icon_";
		public const string BnsForUpgrd = "bns_for_upgrd";
		public const string BnsForUpgrd1 = "bns_for_upgrd_1";
		public const string BnsForUpgrd2 = "bns_for_upgrd_2";
		public const string BnsForUpgrd3 = "bns_for_upgrd_3";
		public const string BnsForUpgrd4 = "bns_for_upgrd_4";
		public const string BnsForUpgrd5 = "bns_for_upgrd_5";
		public const string BnsForUpgrd6 = "bns_for_upgrd_6";
		public const string BnsForUpgrd7 = "bns_for_upgrd_7";
		public const string BnsForUpgrd8 = "bns_for_upgrd_8";
		public const string BnsForUpgrd9 = "bns_for_upgrd_9";
		public const string BnsForUpgrd10 = "bns_for_upgrd_10";

		public const string Economic = "economic";
		public const string RecourcesRecievedFromQuests = "recources_recieved_from_quests";
		public const string RecourcesRecievedFromTrainingCompany = "recources_recieved_from_training_company";
		public const string RecourcesRecievedFromClanmates = "recources_recieved_from_clanmates";
		public const string RecourcesRecievedStolen = "recources_recieved_stolen";
		public const string RecourcesRecieved = "recources_recieved";
		public const string RecourcesSpentBuilding = "recources_spent_building";
		public const string RecourcesSpentTroops = "recources_spent_troops";
		public const string RecourcesSpentTroopsConsuming = "recources_spent_troops_consuming";
		public const string RecourcesSpentResearches = "recources_spent_researches";
		public const string RecourcesSpentCaravans = "recources_spent_caravans";
		public const string RecourcesSpentStolen = "recources_spent_stolen";
		public const string ResTroopsConsuming = "res_troops_consuming";
		public const string IncreaseProduction = "increase_production";
		public const string Building = "building";
		public const string Produced = "produced";
		public const string ProducedLocation = "produced_location";
		public const string GeneralInfo = "general_info";
		public const string ConstructionSpeed = "construction_speed";
		public const string ResearchesSpeed = "researches_speed";
		public const string SecondBuilder = "second_builder";
		public const string Oracle = "oracle";
		public const string CraftSpeed = "craft_speed";
		public const string CaravansTotal = "caravans_total";
		public const string CaravansSend = "caravans_send";
		public const string CaravansRecieved = "caravans_recieved";
		public const string CaravansRecourcesSend = "caravans_recources_send";
		public const string CaravansRecourcesRecieved = "caravans_recources_recieved";
		public const string CaravansAllowedCapacity = "caravans_allowed_capacity";
		public const string Tax = "tax";
		public const string BnsCaravansSpeed = "bns_caravans_speed";
		public const string TroopsTotal = "troops_total";
		public const string TroopsCreated = "troops_created";
		public const string TroopsHealed = "troops_healed";
		public const string TroopsRevived = "troops_revived";
		public const string TavernCapacity = "tavern_capacity";
		public const string MarqueeCapacity = "marquee_capacity";
		public const string GuildCapacity = "guild_capacity";
		public const string MastCapacity = "mast_capacity";
		public const string TrainingSpeed = "training_speed";
		public const string TrainingCost = "training_cost";
		public const string MarchMaxQuantity = "march_max_quantity";
		public const string MarchSpeed = "march_speed";
		public const string CarryingCapacity = "carrying_capacity";
		public const string ResourcesCollection = "resources_collection";
		public const string GemsCollection = "gems_collection";
		public const string HealSpeed = "heal_speed";
		public const string DamageAllTroops = "damage_all_troops";
		public const string Damage = "damage";
		public const string DefenceAllTroops = "defence_all_troops";
		public const string DefenceAllTroopsWall = "defence_all_troops_wall";
		public const string Hp = "hp";
		public const string HpAllTroops = "hp_all_troops";
		public const string SkySpeed = "sky_speed";
		public const string History = "history";
		public const string EnemySpy = "enemy_spy";
		public const string EnemySpyOverall = "enemy_spy_overall";

		/// <summary>
		/// This continues the earlier characteristics troops numbering, which stops at 5, even
		/// though it is declared far from that group. Its name is written without the underscore
		/// the earlier group's names use, while the value keeps the "characteristics_troops_"
		/// pattern.
		/// </summary>
		public const string CharacteristicsTroops6 = "characteristics_troops_6";
		public const string HeroItemsQuantity = "hero_items_quantity";
		public const string HeroMaterialsQuantity = "hero_materials_quantity";
		public const string HeroRunesQuantity = "hero_runes_quantity";
		/// <summary>
		/// These three values start with "here_items_" rather than "hero_items_". A prefix test on
		/// "hero_" does not match them, unlike HeroItemsQuantity just above.
		/// </summary>
		public const string HereItemsSlotQuantity = "here_items_slot_quantity";
		public const string HereItemsSlotByDefaultQuantity = "here_items_slot_by_default_quantity";
		public const string HereItemsSlotAdditionalQuantity = "here_items_slot_additional_quantity";
		public const string HeroEnergyQuantityByDefault = "hero_energy_quantity_by_default";
		public const string Units = "units";
		public const string HeroEnergyConsumption = "hero_energy_consumption";
		public const string HeroEnergyRecovery = "hero_energy_recovery";
		public const string HeroSpeed = "hero_speed";
		public const string HeroDamage = "hero_damage";
		public const string HeroSerialAttackQuantity = "hero_serial_attack_quantity";
		public const string HeroMonsterEasing = "hero_monster_easing";
		public const string HeroCriticalHit = "hero_critical_hit";
		public const string TrainingCompany = "training_company";

		public const string PowerTotalMax = "power_total_max";
		public const string ResourceBalance = "resource_balance";
		
		public const string RecoverySave = "recovery_save";
		public const string LinkBaseHint = "link_base_hint";
		public const string LinkBaseAction = "link_base_action";
		public const string SaveBase = "save_base";
		public const string RecoveryBase = "recovery_base";
		public const string LinkToService = "link_to_service";
		public const string SaveBaseHint = "save_base_hint";
		public const string LinkBaseServices = "link_base_services";
		/// <summary>
		/// These values name the platform services as keys, not as identifiers used by any service
		/// API. AccountFoundHintFB, GC and GP further down end in "_fb", "_gc" and "_gp" in lower
		/// case.
		/// </summary>
		public const string Facebook = "facebook";
		public const string GameCenter = "game_center";
		public const string GooglePlay = "google_play";
		public const string BaseSavedHint = "base_saved_hint";
		public const string BaseUnsavedHint = "base_unsaved_hint";
		public const string ServiceLink = "service_link";
		public const string Recovery = "recovery";
		public const string RecoveryBaseHint = "recovery_base_hint";
		public const string RecoveryBaseServices = "recovery_base_services";
		public const string ServiceRecover = "service_recover";
		public const string AccountFound = "account_found";
		public const string AccountFoundHintFB = "account_found_hint_fb";
		public const string AccountFoundHintGC = "account_found_hint_gc";
		public const string AccountFoundHintGP = "account_found_hint_gp";
		public const string AccountData = "account_data";
		public const string TownhallLVL = "townhall_lvl";
		/// <summary>
		/// This holds "arch", the same as the earlier static readonly ARCH. Acrh's "acrh" is a
		/// different string.
		/// </summary>
		public const string Arch = "arch";
		public const string JoinDate = "join_date";
		public const string LinkDate = "link_date";
		public const string AccountFoundRewrite = "account_found_rewrite";
		public const string CurrentAccountData = "current_account_data";
		public const string Rewrite = "rewrite";
		public const string AuthorizationFailed = "authorization_failed";
		public const string BaseLinkCompleted1 = "base_link_completed_1";
		public const string BaseLinkCompleted2 = "base_link_completed_2";
		public const string AccountFoundHint1 = "account_found_hint_1";
		public const string AccountRecoveryQuestion = "account_recovery_question";
		public const string AccountRecoveryHint = "account_recovery_hint";
		public const string RecoverySameBase = "recovery_same_base";
		public const string RecoveryNoBaseUp = "recovery_no_base_up";
		public const string RecoveryNoBase = "recovery_no_base";
		public const string Confirm = "confirm";
		public const string BaseUnlinkConfirmationLink = "base_unlink_confirmation_link";
		public const string BaseUnlinkConfirmation = "base_unlink_confirmation";
		
		public const string ERR_BATTLE_ON_BASE = "err_battle_on_base";
		public const string Light = "light";
		public const string Normal = "normal";
		public const string Hard = "hard";
		public const string Siege = "siege";
		public const string LotItemInfo = "lot_item_info";
		/// <summary>
		/// AttackType1 to 3 and DefenseType1 to 3 follow the numbered pattern with an underscore
		/// before the digit. Their values use "defense" with an s, unlike the "defence" used by
		/// Defence, DefenceWin and others. A prefix test on "defence" therefore misses the
		/// defense_type_ values.
		/// </summary>
		public const string AttackType1 = "attack_type_1";
		public const string AttackType2 = "attack_type_2";
		public const string AttackType3 = "attack_type_3";
		public const string DefenseType1 = "defense_type_1";
		public const string DefenseType2 = "defense_type_2";
		public const string DefenseType3 = "defense_type_3";
		public const string UnitAttackBonus = "unit_attack_bonus";
		public const string UnitDefenseBonus = "unit_defense_bonus";
		public const string UnitType = "unit_type";

		public const string ArchMap = "arch_map";
		public const string ArchMarcheOutgoing = "arch_marche_outgoing";
		public const string ArchMarcheReturn = "arch_marche_return";

		public const string Loading = "loading";

		public const string ErrMapBaseMove1 = "err_map_base_move_1";
		public const string ErrMapBaseMove2 = "err_map_base_move_2";
		public const string ErrMapBaseMove3 = "err_map_base_move_3";
		
		/// <summary>
		/// The value ends in "tavent", so it is a different string from the earlier static readonly
		/// TROOPS_CREATE_IN_TAVERN, which holds "troops_create_in_tavern". The two differ by one
		/// letter and never compare equal.
		/// </summary>
		public const string TroopsCreateInTavent = "troops_create_in_tavent";
		public const string ErrSecondStorm = "err_second_storm";
		
		public const string QuantityFood = "quantity_food";
		public const string QuantityWood = "quantity_wood";
		public const string QuantityStone = "quantity_stone";
		public const string QuantityOre = "quantity_ore";
		public const string QuantityGems = "quantity_gems";
		
		public const string MapMonsterAttack = "map_monster_attack";
		/// <summary>
		/// This value ends with an underscore and serves as a prefix: MapMonster + "attack" equals
		/// MapMonsterAttack just above. MapMonster + "hero" equals the earlier MAP_MONSTER_HERO.
		/// MapMonsterNoclan2 below holds "map_monster_noclan_2", which differs from the earlier
		/// MAP_MONSTER_NO_CLAN_2.
		/// </summary>
		public const string MapMonster = "map_monster_";
		public const string MapMonsterNoclan2 = "map_monster_noclan_2";
		
		public const string ErrMarchMonsterDestroyed = "err_march_monster_destroyed";
		public const string BookmarkColour = "bookmark_colour";
		/// <summary>
		/// The value equals OfferRefresh's "offers_refresh" + "_hint", so it can be built from that
		/// field or read here. The name begins with Offers, with the plural, matching the value
		/// rather than the earlier field's singular name.
		/// </summary>
		public const string OffersRefreshHint  = "offers_refresh_hint";
		public const string ItemInfo = "item_info";
		
		public const string FinalView = "clan_flag_final";
		
		/// <summary>
		/// ArtifCreationChanceUp and ArtifactLvl are static and not readonly. Any code can replace
		/// their strings at run time, and every later read sees the replacement. ArtifactLvl shares
		/// its initial value with the const ArtifactLevel, which stays fixed in callers compiled
		/// against it.
		/// </summary>
		public static string ArtifCreationChanceUp = "artif_creation_chance_up";
		
		public static string ArtifactLvl = "artifact_lvl";
		
		public const string HeroHpIncrease = "hero_hp_increase";
		public const string HeroHpCurrent = "hero_hp_current";
		public const string HeroHpMax = "hero_hp_max";
		
		public const string HeroHp = "hero_hp";
		public const string AddHp = "add_hp";
		
		public const string Congratulation = "congratulation";
		public const string CongratulationBastion = "congratulation_bastion";
		
		public const string ConnectionError = "connection_error";
		/// <summary>
		/// The name begins with a lower-case c, unlike its siblings, but the value follows the same
		/// "connection_error_hint_" + n pattern as ConnectionErrorHint2 to 4. ConnectionError's
		/// "connection_error" is a prefix of all five.
		/// </summary>
		public const string connectionErrorHint1 = "connection_error_hint_1";
		public const string ConnectionErrorHint2 = "connection_error_hint_2";
		public const string ConnectionErrorHint3 = "connection_error_hint_3";
		public const string ConnectionErrorHint4 = "connection_error_hint_4";
		public const string Reconnect = "reconnect";
		public const string Hide = "hide";

		public const string UnderAttack = "under_attack";

		public const string HeroUnavaillable = "hero_unavaillable";
		
		public const string SelectLandingUnits = "select_landing_units";
		public const string UnitsLeftToLand = "units_left_to_land";
		public const string Squads = "squads";
		public const string DeployedHero = "deployed_hero";
		
		public const string UpdateUp = "update_up";
		public const string UpdateText = "update_text";
		public const string Update = "update";
		
		public const string Ocean = "ocean";
		
		/// <summary>
		/// This extends the earlier static readonly NO_AVAILLABLE_TROOPS value with "_13".
		/// StartsWith on that shorter value matches this one as well.
		/// </summary>
		public const string NO_AVAILLABLE_TROOPS_13 = "no_availlable_troops_13";
		public const string ChooseTypeDescriptionText = "choose_type_description_text";

		public const string RepeatAgain = "repeat_again";

		public const string TroopsDissolve = "troops_dissolve";
		public const string TroopsDissolveHint = "troops_dissolve_hint";
		public const string TroopsDissolveQuestion = "troops_dissolve_question";

		public const string Pcs = "pcs";
		public const string QuestCompletionHint = "quest_completion_hint";
		
		public const string ProcessInProgress = "process_in_progress";
		public const string CurrentVipLevel = "current_vip_level";
		public const string AddEnergyHint = "add_energy_hint";
		public const string AddHpHint = "add_hp_hint";

		public const string BuildingUnitBuff = "building_unit_buff";
		public const string CreationCost = "creation_cost";
		
		public const string Dell = "dell";
		public const string MailMarkRead = "mail_mark_read";
		public const string Pirates = "pirates";
		
		/// <summary>
		/// Most of these values start with "push_". PushBuildingUpdrade holds "push_bldng_updrade".
		/// PushOfflineDay1, 3 and 7 append the day number with no underscore, such as
		/// "push_offline_day7".
		/// </summary>
		public const string PushBuildingUpdrade = "push_bldng_updrade";
		public const string PushBuildingConstruction = "push_bldng_construction";
		public const string PushBuildingChangeType = "push_bldng_change_type";
		public const string PushTroopsTraining = "push_troops_training";
		public const string PushTroopsHealing = "push_troops_healing";
		public const string PushTroopsCraft = "push_troops_craft";
		public const string PushResearchUpgraded = "push_research_upgraded";
		public const string PushSimpleQuestCompletion = "push_simple_quest_completion";
		public const string PushClanQuestCompletion = "push_clan_quest_completion";
		public const string PushVipQuestCompletion = "push_vip_quest_completion";
		public const string PushQuestsRefreshed = "push_quests_refreshed";
		public const string PushPlayerFightStarted = "push_player_fight_started";
		public const string PushPlayerFastFightStarted = "push_player_fast_fight_started";
		public const string PushPlayerSpyCompleted = "push_player_spy_completed";
		public const string PushPlayerReinforcementCompleted = "push_player_reinforcement_completed";
		public const string PushPlayerMarchNpcCompleted = "push_player_march_npc_completed";
		public const string PushPlayerCaravanCompleted = "push_player_caravan_completed";
		public const string PushPlayerYeldingCompleted = "push_player_yelding_completed";
		public const string PushVipStatusExpired = "push_vip_status_expired";
		public const string PushHeroEnergyRecovered = "push_hero_energy_recovered";
		public const string PushBuffExpired = "push_buff_expired";
		public const string PushShieldExpired = "push_shield_expired";
		public const string PushOfflineDay1 = "push_offline_day1";
		public const string PushOfflineDay3 = "push_offline_day3";
		public const string PushOfflineDay7 = "push_offline_day7";
		
		public const string EventCheckPointWin = "event_check_point_win";

		public const string CompetitionMailWin = "competition_mail_win";
		public const string CompetitionMailCheck = "competition_mail_check";
		
		public const string CompetitionMailWinClan = "competition_mail_win_clan";
		public const string CompetitionMailCheckClan = "competition_mail_check_clan";

		/// <summary>
		/// PushNotifBuildings holds "push_notif_bldngs", the same value as PushNotifBldngs near the
		/// end. Both are const, so using both as case labels in one switch is a duplicate-label
		/// compile error. PushNotifBuildingsHint extends the value with "_hint".
		/// </summary>
		public const string PushNotifBuildings = "push_notif_bldngs";
		public const string PushNotifBuildingsHint = "push_notif_bldngs_hint";
		
		public const string PushNotifUnits = "push_notif_units";
		public const string PushNotifUnitsHint = "push_notif_units_hint";
		
		public const string PushNotifCraft = "push_notif_craft";
		public const string PushNotifCraftHint = "push_notif_craft_hint";
		
		public const string PushNotifResearches = "push_notif_researches";
		public const string PushNotifResearchesHint = "push_notif_researches_hint";
		
		public const string PushNotifQuests = "push_notif_quests";
		public const string PushNotifQuestsHint = "push_notif_quests_hint";
		
		public const string PushNotifMarches = "push_notif_marches";
		public const string PushNotifMarchesHint = "push_notif_marches_hint";
		
		public const string PushNotifVip = "push_notif_vip";
		public const string PushNotifVipHint = "push_notif_vip_hint";
		
		public const string PushNotifHero = "push_notif_hero";
		public const string PushNotifHeroHint = "push_notif_hero_hint";
		
		public const string PushNotifItems = "push_notif_items";
		public const string PushNotifItemsHint = "push_notif_items_hint";
		
		public const string PushNotifSettingsHint = "push_notif_settings_hint";
		public const string PushNotifSettings = "push_notif_settings";
		/// <summary>
		/// PushNotif holds "push_notif", a prefix of every push_notif_ value in the class as well
		/// as of "push_notifications" and "push_notifications_hint". Only an exact comparison
		/// isolates the base value.
		/// </summary>
		public const string PushNotif = "push_notif";
		public const string Off = "off";
		public const string Text = "text";
		public const string TextSound = "text_sound";
		public const string PushNotifGeneral = "push_notif_general";
		public const string PushNotifNightime = "push_notif_nightime";

		public const string PushNotifNightimeHint = "push_notif_nightime_hint";
		public const string PushNotifications = "push_notifications";
		public const string PushNotificationsHint = "push_notifications_hint";
		public const string Configure = "configure";
		public const string ClanShopNoBuy = "clan_shop_no_buy";
		/// <summary>
		/// GooglePlayServices holds "google_play_services", which starts with GooglePlay's
		/// "google_play", as GooglePlayHint's value does. A prefix test on "google_play" matches
		/// all three, but not GooglePalyDisconnectHint, whose value begins "google_paly".
		/// </summary>
		public const string GooglePlayServices = "google_play_services";
		public const string GooglePlayHint = "google_play_hint";
		public const string Disconnect = "disconnect";
		public const string Connect = "connect";
		public const string GooglePalyDisconnectHint = "google_paly_disconnect_hint";

		/// <summary>
		/// CaptainQuestsUp and CaptainQuestUp hold the plural and singular forms,
		/// "captain_quests_up" and "captain_quest_up". These are distinct strings, and
		/// "captain_quest" is a prefix of both as well as of CaptainQuestsRecommend and
		/// CaptainQuestRewards.
		/// </summary>
		public const string CaptainQuestsUp = "captain_quests_up";
		public const string CaptainQuestsRecommend = "captain_quests_recommend";
		public const string PushNotifBldngs = "push_notif_bldngs";

		public const string CaptainQuestUp = "captain_quest_up";
		public const string CaptainQuestRewards = "captain_quest_rewards";
	}
}
