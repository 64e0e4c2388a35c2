/*
 * Registers the game's windows and popups with the window system, binding each WindowId to a
 * mediator type, a view type, a WindowType and a prefab path. Config overrides the base
 * configuration and makes one Map call per screen. Each call lands in the private Map at the end,
 * which fills in the full-screen and unload flags when an entry leaves them out and passes all
 * five values to the base class's Map. The generic constraints tie each mediator to the view type
 * it drives, so a mismatched pair does not compile. Several ids reuse a view type, a prefab or
 * both with a different mediator, so one layout or view class can serve more than one screen.
 */
using MVC.UI;
using Pirates.UI.Windows.ClanChangeNamePopup;
using Pirates.UI.Windows.ClanSelectRegionPopup;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.Mediator;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.View;
using Pirates.Components;
using Pirates.UI.Views.Mediators;



namespace Pirates.Managers
{   
	/// <summary>
	/// Adds no fields, so its whole effect is the set of Map calls made from Config. A new screen
	/// is added as one more call with its WindowId, its mediator and view types, a WindowType and a
	/// prefab path. The two trailing flags are needed only when a value should not be true.
	/// </summary>
	public class WindowMediatorConfiguration : WindowMediatorConfigurationBase
    {
        /// <summary>
        ///  Method setting dependency injects between windows and mediation views
        /// </summary>
        override public void Config(Context.IContext context)
        {
            // Argument order for every entry: the mediator and view types as generic arguments,
            // then the id, the window kind, the prefab path, and optionally isFullScreen and
            // isNeedToUnload. A three-argument call like this one takes both defaults, so
            // HERO_WINDOW is registered as WINDOW with isFullScreen true and isNeedToUnload true.
            Map<HeroWindowMediator, HeroWindowView>(WindowId.HERO_WINDOW, WindowType.WINDOW, "GUI/Prefabs/HeroWindow/1.HeroWindow");
            Map<HeroChangeNameAndAvatarMediator, HeroChangeNameAndAvatarView>(WindowId.HERO_CHANGE_AVATAR_AND_NAME, WindowType.WINDOW, "GUI/Prefabs/HeroChangeNameAndAvatar/10.HeroChangeNameAndAvatar");
            Map<ResearchTreeWindowMediator, ResearchTreeWindowView>(WindowId.RESEARCH_THREE_WINDOW, WindowType.WINDOW, "GUI/Prefabs/ResearchTreeWindow/6.ResearchTreeWindow");

            Map<BonusUpgradeMediator, BonusUpgradeView>(WindowId.BONUS_UPGRADE_WINDOW, WindowType.WINDOW, "GUI/Prefabs/BonusUpgradeWindow/7.BonusUpgradeWindow");
            Map<InfoComplementMediator, InfoCompleventView>(WindowId.INFO_COMPLEMENT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SetInfoWindow/8.SetInfoWindow");
            Map<ChoiceThingsWindowMediator, ChoiceThingsWindowView>(WindowId.CHOICE_THINGS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/ChoiceThingsWindow/9.ChoiceThingsWindow");
            Map<SmithyWindowMediator, SmithyWindowView>(WindowId.SMITHY_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SmithyWindow/14.SmithyWindow");
            //Request confirmation window
            Map<ConfirmationWindowMediator, ConfirmationWindowView>(WindowId.CONFIRMATION_WINDOW, WindowType.POPUP, "GUI/Prefabs/ConfirmationPopup/ConfirmationPopup", false);
            // UPDATE_APP reuses both the ConfirmationWindowView type and the prefab path of
            // CONFIRMATION_WINDOW just above, and only the mediator differs. An edit to that
            // prefab or that view class therefore changes both screens. The trailing false turns
            // off full screen for both, as it does for most popups here.
            Map<UpdateAppWindowMediator, ConfirmationWindowView>(WindowId.CONFIRM_UPDATE_APP, WindowType.POPUP, "GUI/Prefabs/ConfirmationPopup/ConfirmationPopup", false);
            //Change hero name window
            Map<ChangeHeroNameMediator, ChangeHeroNameView>(WindowId.CHANGE_NAME, WindowType.POPUP, "GUI/Prefabs/ChangeHeroNamePopup/10.ChangeHeroNamePopup");

            Map<SelectCraftWindowMediator, SelectCraftWindowView>(WindowId.SELECT_CRAFT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SelectCraftWindow/15.SelectCraftWindow");
            // The WindowId and the prefab folder need not match: CRAFT_WINDOW loads the
            // SelectThingsForCraft prefab, and THING_CRAFT_WINDOW below loads ClothesCraftWindow.
            // To find which asset a screen uses, look up its WindowId here rather than going by
            // the folder name. When either side is renamed, update this string as well.
            Map<CraftWindowMediator, CraftWindowView>(WindowId.CRAFT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SelectThingsForCraft/16.SelectThingsForCraft");

            Map<BuyAndUseObjectMediator, BuyAndUseObjectView>(WindowId.BUY_AND_USE_OBJECT, WindowType.WINDOW, "GUI/Prefabs/BuyUseObjectWindow/13.BuyUseObjectWindow");
            Map<ThingsCraftWindowMediator, ThingsCraftWindowView>(WindowId.THING_CRAFT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/ClothesCraftWindow/17.ClothesCraftWindow");
            // Faq Blob
            Map<FaqWindowMediator, FaqWindowView>(WindowId.FAQ, WindowType.WINDOW, "GUI/Prefabs/FAQWindow/18.FAQWindow");

            // SP 
            Map<SupportWindowMediator, SupportWindowView>(WindowId.SUPPORT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SP_QuestionWindow/19.SP_QuestionWindow");
            Map<SupportQuestionChatWindowMediator, SupportQuestionChatWindowView>(WindowId.SUPPORT_QUESTION_CHAT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/SP_AnswerWindow/20.SP_AnswerWindow");

            // ACHIEVEMENTS_WINDOW and GOOGLE_ACHIEVEMENT further down are separate ids whose
            // prefabs sit in different folders, AchievementsWindow and AchievementsWindows. Check
            // the exact folder spelling when editing either path.
            Map<AchievementsWindowMediator, AchievementsWindowView>(WindowId.ACHIEVEMENTS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/AchievementsWindow/12.AchievementsWindow");
            //FAQ Answer Blob
            Map<FaqAnswerWindowMediator, FaqAnswerWindowView>(WindowId.FAQ_ANSWER, WindowType.WINDOW, "GUI/Prefabs/FAQAnswerWindow/18.FAQAnswerWindow");

            Map<ResearchWindowMediator, ResearchWindowView>(WindowId.RESEARCH_WINDOW, WindowType.WINDOW, "GUI/Prefabs/ResearchWindow/5.ResearchWindow");
            Map<ObjectsWindowMediator, ObjectsWindowView>(WindowId.OBJECTS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/ObjectsWindow/22.ObjectsWindow");

            //VIP_WINDOW
            Map<VIPWindowMediator, VIPWindowView>(WindowId.VIP_SILVER_WINDOW, WindowType.WINDOW, "GUI/Prefabs/VIPSilver_Gold_Windows/21.VIPSilverWindow");
            // The gold and silver VIP entries share the VIPWindowView type but point at different
            // prefab paths. Each id therefore loads its own layout, and both are driven through
            // the same view class by two different mediators.
            Map<VIPGoldWindowMediator, VIPWindowView>(WindowId.VIP_GOLD_WINDOW, WindowType.WINDOW, "GUI/Prefabs/VIPSilver_Gold_Windows/VIPGoldWindow/21.VIPGoldWindow");

            //Rewards Window Popup
            Map<RewardsPopUpMediator, RewardsPopUpView>(WindowId.REWARDS_POP_UP, WindowType.POPUP, "GUI/Prefabs/RewardsWindow/25.RewardsWindow", false);

            //NEWS
            Map<NewsWindowMediator, NewsWindowView>(WindowId.NEWS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/NewsWindow/26.NewsDetailWindow");
            Map<NewsListWindowMediator, NewsListWindowView>(WindowId.NEWS_LIST_WINDOW, WindowType.WINDOW, "GUI/Prefabs/NewsWindow/26.NewsListWindow");
            Map<MenuWindowMediator, MenuWindowView>(WindowId.MENU_WINDOW, WindowType.WINDOW, "GUI/Prefabs/MenuWindow/53.MenuWindow");
            Map<ReportAtTheEntranceMediator, ReportAtTheEntranceView>(WindowId.REPORT_AT_THE_ENTRANCE, WindowType.WINDOW, "GUI/Prefabs/ReportAtTheEntranceWindow/27.ReportAtTheEntrance");

            //POST
            Map<InBoxWindowMediator, InBoxWindowView>(WindowId.IN_BOX_WINDOW, WindowType.WINDOW, "GUI/Prefabs/PostWindow/InboxSystemWindow/28.Post_InboxWindow");

            //SETTINGS
            Map<SettingsWindowMediator, SettingsWindowView>(WindowId.SETTINGS, WindowType.WINDOW, "GUI/Prefabs/SettingsWindow/29.SettingsWindow");
            // WindowType alone does not decide the full-screen flag. Popups that should not be
            // full screen pass false explicitly, as here. A POPUP entry that leaves the flag out,
            // such as CHANGE_NAME above, is registered with isFullScreen true.
            Map<SettingsLanguagePopupMediator, SettingsLanguagePopupView>(WindowId.SETTINGS_LANGUAGE_POPUP, WindowType.POPUP, "GUI/Prefabs/SettingsWindow/29.LanguagePopup", false);
            Map<HeroSkillsWindowMediator, HeroSkillsWindowView>(WindowId.HERO_SKILLS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/HeroSkillWindow/3.HeroSkillWindow");
            Map<ButtonsPopupMediator, ButtonsPopupView>(WindowId.INFO_POP_UP, WindowType.POPUP, "GUI/Prefabs/ButtonsPopup/ButtonsPopup", false);
            // This prefab path is the same string that POST_DIALOG uses further down with
            // PostDialogWindowView. The one prefab is therefore registered under two ids and two
            // view classes, and changing that asset affects both.
            Map<ChartWindowMediator, ChatWindowView>(WindowId.CHAT_WINDOW, WindowType.WINDOW, "GUI/Prefabs/PostWindow/ChatPostWindow/28.Post_ChatWindow");

            Map<ReportAfterFightMediator, ReportAfterFightView>(WindowId.REPORT_OF_THE_ATTACKED, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/24.ReportAfterFight");
            Map<BuildingsShopWindowMediator, BuildingsShopWindowView>(WindowId.BUILDING_SHOP, WindowType.WINDOW, "GUI/Prefabs/ShopWindow/23.ShopWindow");
            // This is the only entry in the table that passes both flags: isFullScreen false and
            // isNeedToUnload false. Every other call leaves the last argument at its default of
            // true, so BUY_POPUP is the one registration whose unload flag is false.
            Map<BuyPopupMediator, BuyPopupView>(WindowId.BUY_POPUP, WindowType.POPUP, "GUI/Prefabs/BuyUseObjectPopup/BuyUseObjectPopup", false, false);
            //Log Window
            Map<LogWindowMediator, LogWindowView>(WindowId.LOG_WINDOW, WindowType.POPUP, "GUI/Prefabs/LogWindow/LogWindow", false);

            //OTHERS
            Map<QuestWindowMediator, QuestWindowView>(WindowId.QUEST, WindowType.WINDOW, "GUI/Prefabs/QuestsWindow/32.QuestsWindow");

            Map<InventoryOfComponentsMediator, InventoryOfComponentsView>(WindowId.INVENTORY_OF_COMPONENTS, WindowType.WINDOW, "GUI/Prefabs/InventoryOfComponents/33.InventoryOfComponents");

            //DescriptionThingWindow
            Map<DescriptionThingWindowMediator, DescriptionThingWindowView>(WindowId.DESCRIPTION_THING, WindowType.WINDOW, "GUI/Prefabs/ChoiceThingsWindow/9.DescriptionThingWindow");
            // ANOTHER_DESCRIPTION_THING repeats the view type and prefab path of
            // DESCRIPTION_THING. The two ids differ only in mediator, so the same layout is shown
            // with different behaviour behind it.
            Map<AnotherDescriptionThingWindowMediator, DescriptionThingWindowView>(WindowId.ANOTHER_DESCRIPTION_THING, WindowType.WINDOW, "GUI/Prefabs/ChoiceThingsWindow/9.DescriptionThingWindow");

            // RuneWindow
            Map<SelectRuneWindowMediator, SelectRuneWindowView>(WindowId.SELECT_RUNE, WindowType.WINDOW, "GUI/Prefabs/ChoiceThingsWindow/9.SelectRuneWindow");
            // RUNE_INFO_POPUP sits beside SELECT_RUNE but is registered on its own as a
            // non-full-screen POPUP. Related screens still each need their own Map call and their
            // own flags.
            Map<RuneInfoPopupMediator, RuneInfoPopupView>(WindowId.RUNE_INFO_POPUP, WindowType.POPUP, "GUI/Prefabs/RuneBonusPopup/RuneBonusPopup", false);
            // Combining components
            Map<CombiningComponentMediator, CombiningComponentsView>(WindowId.COMBINING_COMPONENTS, WindowType.WINDOW, "GUI/Prefabs/CombiningComponenentsWindow/31.CombiningComponent");
            //Top window
            Map<TopWindowMediator, TopWindowView>(WindowId.TOP_WINDOW, WindowType.WINDOW, "GUI/Prefabs/TopWindow/54.TopWindow");

            Map<TopFiltersPopupMediator, TopFiltersPopupView>(WindowId.TOP_FILTER, WindowType.POPUP, "GUI/Prefabs/TopWindow/54.TopFiltersPopup", false);
            Map<OpenChestsPopUpMediator, OpenChestsPopUpView>(WindowId.OPEN_CHESTS_POP_UP, WindowType.POPUP, "GUI/Prefabs/OpenChestsGroupPopup/OpenChestsGroupPopup", false);
            Map<ActivationChestPopupMediator, ActivationChestPopupView>(WindowId.ACTIVATION_CHEST_POPUP, WindowType.POPUP, "GUI/Prefabs/ActivationChestPopup/ActivationChestPopup", false);
            // The generic constraint requires ActivationGroupChestsMediator to derive from
            // BaseWindowMediator and implement IWindowMediator of exactly
            // ActivationGroupChestsPopupView. Renaming or swapping either side without the other
            // stops the build at this line.
            Map<ActivationGroupChestsMediator, ActivationGroupChestsPopupView>(WindowId.ACTIVATION_GROUP_CHESTS_POPUP, WindowType.POPUP, "GUI/Prefabs/ActivationGroupChestsPopup/ActivationGroupChestsPopup", false);
            
            Map<InfoUpgradeWindowMediator, InfoUpgradeWindowView>(WindowId.INFO_UPGRADE, WindowType.WINDOW, "GUI/Prefabs/InfoUpgradeWindow/35.InfoUpgradeWindow");

            Map<ChangeTypeWindowMediator, ChangeTypeWindowView>(WindowId.CHANGE_TYPE, WindowType.POPUP, "GUI/Prefabs/ChangeBuildingTypePopup/35.ChangeBuildingTypePopup", false);
            // SHOP_GEMS and GEMS_LOT_DETAILS load two prefabs from the same ShopOfCrystalsWindow
            // folder. Each is a full-screen window with its own view type.
            Map<ShopGemsMediator, ShopGemsView>(WindowId.SHOP_GEMS, WindowType.WINDOW, "GUI/Prefabs/ShopOfCrystalsWindow/41.ShopOfCrystalsWindow");
            Map<LotDetailesMediator, LotDetailesView>(WindowId.GEMS_LOT_DETAILS, WindowType.WINDOW, "GUI/Prefabs/ShopOfCrystalsWindow/42.LotDetailWindow");

            Map<ParallelProcessWindowMediator, ParallelProcessWindowView>(WindowId.PARALLEL_PROCESS, WindowType.POPUP, "GUI/Prefabs/BuilderIsBusyPopup/BuilderIsBusyPopup", false);

            // THINGS
            Map<InventoryThingsWindowMediator, InventoryThingsWindowView>(WindowId.INVENTORY_THINGS, WindowType.WINDOW, "GUI/Prefabs/InventoryOfThings/43.InventoryOfThings");

            // INFO_BUILDING_RECORD uses the InfoUpgradeWindowView type that INFO_UPGRADE also
            // uses, but with its own InfoBuildingWindow prefab. Two different prefabs are thus
            // registered against one view class.
            Map<InfoBuildingRecordWindowMediator, InfoUpgradeWindowView>(WindowId.INFO_BUILDING_RECORD, WindowType.WINDOW, "GUI/Prefabs/InfoBuildingWindow/40.InfoBuildingWindow");

            Map<MaterialInfoPopupMediator, MaterialInfoPopupView>(WindowId.MATERIAL_INFO_POPUP, WindowType.POPUP, "GUI/Prefabs/MaterialInfoPopup/MaterialInfoPopup", false);

            Map<IncreasingVIPLevelPopupMediator, IncreasingVIPLevelPopupView>(WindowId.INCREASING_VIP_LEVEL, WindowType.POPUP, "GUI/Prefabs/IncreasingVIPLevelPopup/IncreasingVIPLevelPopup", false);

            //FightsActiveWindow
            Map<FightsActiveWindowMeidator, FightsActiveWindowView>(WindowId.ACTIVE_FIGHTS, WindowType.WINDOW, "GUI/Prefabs/ChoiceBattleWindow/50.ChoiceBattleWindow");

            // replacing object window
            Map<ObjectReplacingPopupMediator, ObjectReplacingPopupView>(WindowId.OBJECT_REPLACING_POPUP, WindowType.POPUP, "GUI/Prefabs/ObjectReplacingPopup/ObjectReplacingPopup", false);

            // CreateTroopsWindows
            Map<SelectForCreateTroopsWindowMediator, SelectForCreateTroopsWindowView>(WindowId.SELECT_FOR_CREATE_TROOPS, WindowType.WINDOW, "GUI/Prefabs/CreateTroopsWindows/36.SelectForCreateTroopsWindow");
            Map<CreateTroopsWindowMediator, CreateTroopsWindowView>(WindowId.CREATE_UNIT, WindowType.WINDOW, "GUI/Prefabs/CreateTroopsWindows/36.CreateTroopsWindow");

            //MAP Windows
			Map<MapMoveCoordinatesWindowMediator, MapMoveCoordinatesWindowView>(WindowId.MAP_MOVE_TO_COORD, WindowType.WINDOW, "GUI/Prefabs/MapWindows/MoveByCoordinatesPopup", false);
            // The map entries from here on are WindowType.WINDOW yet pass false, which makes them
            // non-full-screen windows. The window kind and the full-screen flag are independent
            // arguments, and this Map accepts any combination of them.
            Map<MapInfoAboutArchipelagoPopupWindowMediator, MapInfoAboutArchipelagoPopupWindowView>(WindowId.MAP_INFO_ABOUT_ARCHIPELAGO, WindowType.WINDOW, "GUI/Prefabs/MapWindows/InfoAboutArchipelagoPopup", false);
            Map<MapSearchArchipelagoPopupWindowMediator, MapSearchArchipelagoPopupWindowView>(WindowId.MAP_SEARCH_ARCHIPELAGO, WindowType.WINDOW, "GUI/Prefabs/MapWindows/SearchArchipelagoPopup", false);
			Map<MapEditFavouriteWindowMediator, MapEditFavouriteWindowView>(WindowId.MAP_EDIT_FAVOURITE, WindowType.WINDOW, "GUI/Prefabs/MapWindows/EditBookmarksPopup", false);
			Map<MapPlayerBaseInfoWindowMediator, MapPlayerBaseInfoWindowView>(WindowId.MAP_PLAYER_BASE_INFO, WindowType.WINDOW, "GUI/Prefabs/MapWindows/PlayerBasePopup", false);
			Map<MapMoveBaseWindowMediator, MapMoveBaseWindowView>(WindowId.MAP_MOVE_BASE, WindowType.WINDOW, "GUI/Prefabs/MapWindows/ProcessMovementBasePopup", false);
			Map<MapDepositAboutWindowMediator, MapDepositAboutWindowView>(WindowId.MAP_DEPOSIT_ABOUT, WindowType.WINDOW, "GUI/Prefabs/MapWindows/DepositsWindows/MoreInfoAboutDepositPopup", false);
			Map<MapDepositBaseInfowWindowMediator, MapDepositBaseInfoWindowView>(WindowId.MAP_DEPOSIT_INFO, WindowType.WINDOW, "GUI/Prefabs/MapWindows/DepositsWindows/InfoAboutDepositPopup", false);
			// MAP_FAVOURITES is the only entry in this map group that keeps the full-screen
			// default, because it passes no fourth argument.
			Map<MapFavouritesWindowMediator, MapFavouritesWindowView>(WindowId.MAP_FAVOURITES, WindowType.WINDOW, "GUI/Prefabs/MapWindows/BookmarksWindow/BookmarksWindow");
			Map<MapStormConditionWindowMediator, MapStormConditionWindowView>(WindowId.MAP_STORM, WindowType.POPUP, "GUI/Prefabs/MapWindows/StormConditionsPopup/StormConditionsPopup", false);
			Map<MapNpcInfoWindowMediator, MapNpcInfoWindowView>(WindowId.MAP_NPC_INFO, WindowType.WINDOW, "GUI/Prefabs/MapWindows/NpcWindows/NpcInfoPopup", false);
			Map<MapNpcAboutWindowMediator, MapNpcAboutWindowView>(WindowId.MAP_NPC_ABOUT, WindowType.WINDOW, "GUI/Prefabs/MapWindows/NpcWindows/NpcAboutPopup", false);
			Map<MapNoTroopWindowMediator, MapNoTroopsWindowView>(WindowId.MAP_NO_TROOPS, WindowType.POPUP, "GUI/Prefabs/MapWindows/NoAvaillableTroopsPopup", false);
			Map<MapNotEnoughEnergyWindowMediator, MapNotEnoughEnergyWindowView>(WindowId.MAP_NOT_ENOUGH_ENERGY, WindowType.POPUP, "GUI/Prefabs/MapWindows/NotEnoughEnergyPopup", false);
			Map<MapDepositMarchCancelWindowMediator, MapDepositMarchCancelWindowView>(WindowId.MAP_DEPOSIT_MARCH_CANCEL, WindowType.POPUP, "GUI/Prefabs/MapWindows/CancelMiningPopup", false);
			Map<MapStormSelectTimeWindowMediator, MapStormSelectTimeWindowView>(WindowId.MAP_STORM_SELECT_TIME, WindowType.POPUP, "GUI/Prefabs/MapWindows/StormBeginUpPopup", false);
			Map<MapMoveBaseConditionMediator, MapMoveBaseConditionView>(WindowId.MAP_MOVE_BASE_CONDITION, WindowType.POPUP, "GUI/Prefabs/MapWindows/MoveBasePopup/MoveBaseConditionsPopup", false);
            // MAP_TRANSFER_BASE_CONDITION shares the MapMoveBaseConditionView type and the
            // MoveBaseConditionsPopup prefab with MAP_MOVE_BASE_CONDITION. Only the mediator tells
            // the two apart.
            Map<MapTransferBaseConditionMediator, MapMoveBaseConditionView>(WindowId.MAP_TRANSFER_BASE_CONDITION, WindowType.POPUP, "GUI/Prefabs/MapWindows/MoveBasePopup/MoveBaseConditionsPopup", false);
            Map<MapMoveBaseAlertWindowMediator, MapMoveBaseAlertWindowView>(WindowId.MAP_MOVE_BASE_ALERT, WindowType.POPUP, "GUI/Prefabs/MapWindows/MoveBasePopup/MoveBaseAlertPopup", false);
            Map<MapPeaceTreatyWindowMediator, MapPeaceTreatyWindowView>(WindowId.MAP_PEACE_TREATY, WindowType.POPUP, "GUI/Prefabs/MapWindows/PeaceTreatyPopup", false);
            Map<BaseTransferPopupMediator, BaseTransferPopupView>(WindowId.BASE_TRANSFER, WindowType.POPUP, "GUI/Prefabs/MapWindows/BaseTransferPopup", false);

			//MARCHES
			Map<MarchCreateWindowMediator, MarchCreateWindowView>(WindowId.MARCH_CREATE, WindowType.WINDOW, "GUI/Prefabs/CreateMarchWindow/56.CreateMarchWindow");
			Map<MarchTroopSelectionWindowMediator, MarchTroopSelectionWindowView>(WindowId.MARCH_TROOP_SELECTION, WindowType.WINDOW, "GUI/Prefabs/CreateMarchWindow/56.TroopsSelectionWindow");

			//ArmorShop
			Map<BoostsListWindowMediator, BoostsListWindowView>(WindowId.BOOSTS_LIST, WindowType.WINDOW, "GUI/Prefabs/BoostsListWindow/51.BoostsListWindow");
			// INCREASE_HERO_LEVEL is a POPUP without the false flag. Unlike the MATERIALS popup on
			// the next line, it is registered with isFullScreen true.
			Map<IncreasingHeroLevelMediator, IncreasingHeroLevelPopupView>(WindowId.INCREASE_HERO_LEVEL, WindowType.POPUP, "GUI/Prefabs/IncreasingHeroLevelPopup/IncreasingHeroLevelPopup");
			Map<MaterialsPopupMediator, MaterialsPopupView>(WindowId.MATERIALS, WindowType.POPUP, "GUI/Prefabs/MaterialsPopup/MaterialsPopup", false);

			//Garrison
			Map<GarrisonWindowMediator, GarrisonWindowView>(WindowId.GARRISON, WindowType.WINDOW, "GUI/Prefabs/GarrisonWindow/49.GarrisonWindow");
			Map<GarrisonSelectTroopsWindowMediator, GarrisonSelectTroopsWindowView>(WindowId.GARRISON_SELECT_TROOPS, WindowType.WINDOW, "GUI/Prefabs/GarrisonWindow/49.GarrisonSelectTroopsWindow");

            // TREAT RESURRECTION
            Map<TreatResurrectionWindowMediator, TreatResurrectionWindowView>(WindowId.TREAT_RESURRECTION, WindowType.WINDOW, "GUI/Prefabs/HealResurrectionWindow/37.HealResurrectionWindow");
            //Remove troops window
            Map<RemoveTroopsWindowMediator, RemoveTroopsWindowView>(WindowId.REMOVE_TROOPS, WindowType.POPUP, "GUI/Prefabs/RemoveTroopsPopup/RemoveTroopsPopup", false);

            //Clan create window
            Map<ClanCreateWindowMediator, ClanCreateWindowView>(WindowId.CLAN_CREATE, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/CreateClanWindow/CreateClanWindow");
            Map<ClanCreateGerbWindowMediator, ClanCreateGerbWindowView>(WindowId.CLAN_EDIT_GERB, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/CreateGerbWindow/CreateGerbWindow");
            Map<ClanSelectRegionMediator, ClanSelectRegionView>(WindowId.CLAN_SELECT_REGION, WindowType.POPUP, "GUI/Prefabs/ClanWindows/ChoiceRegionPopup/ChoiceRegionPopup", false);
            Map<ClanWindowMediator, ClanWindowView>(WindowId.CLAN, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanWindow/ClanWindow");
            Map<ClanEditMediator, ClanEditView>(WindowId.CLAN_EDIT, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/EditClanWindow/EditClanWindow");
            // shop
            Map<ClanShopMenuWindowMediator, ClanShopMenuWindowView>(WindowId.CLAN_SHOP_MENU, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanShopWindow/MenuClanShopWindow");
            Map<ClanShopWindowMediator, ClanShopWindowView>(WindowId.CLAN_SHOP, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanShopWindow/ClanShopWindow");
            // CLAN_SHOP_CATALOG loads the same ClanShopWindow prefab and view type as CLAN_SHOP,
            // and only the mediator differs. A change to that prefab or view class shows up in
            // both screens.
            Map<ClanShopCatalogMediator, ClanShopWindowView>(WindowId.CLAN_SHOP_CATALOG, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanShopWindow/ClanShopWindow");
            Map<ClanShopHistoryWindowMediator, ClanShopHistoryWindowView>(WindowId.CLAN_SHOP_HISTORY, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanBuyingHistoryWindow/ClanBuyingHistoryWindow");
            Map<ClanWallWindowMediator, ClanWallWindowView>(WindowId.CLAN_WALL, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/WallMessageWindow/WallMessageWindow");
            Map<ClanRotationWindowMediator, ClanRotationWindowView>(WindowId.CLAN_ROTATION, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanRotationWindow/ClanRotationWindow");
            Map<ClanInfoWindowMediator, ClanInfoWindowView>(WindowId.CLAN_INFO, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanInfoWindow/ClanInfoWindow");
            Map<ClanPurchasePopupMediator, ClanPurchasePopupView>(WindowId.CLAN_PURCHASE_POPUP, WindowType.POPUP, "GUI/Prefabs/ClanWindows/BuyObjectPopup/BuyObjectPopup", false);

            // CLAN_BUY_POPUP and CLAN_PURCHASE_POPUP above register the same BuyObjectPopup prefab
            // and ClanPurchasePopupView under two ids. Each has its own mediator, and both are
            // non-full-screen.
            Map<ClanBuyPopupMediator, ClanPurchasePopupView>(WindowId.CLAN_BUY_POPUP, WindowType.POPUP, "GUI/Prefabs/ClanWindows/BuyObjectPopup/BuyObjectPopup", false);        
            Map<ClanShopInfoPopupMediator, ClanShopInfoPopupView>(WindowId.CLAN_SHOP_INFO_POPUP, WindowType.POPUP, "GUI/Prefabs/ClanWindows/InfoAboutPointsPopup/InfoAboutPointsPopup", false);

            // help windows
            Map<ClanHelpWindowMediator, ClanHelpWindowView>(WindowId.CLAN_HELP, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/HelpClanMembersWindow/HelpClanMembersWindow");
            // statistic
            Map<ClanStatisticWindowMediator, ClanStatisticWindowView>(WindowId.CLAN_STATISIC, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/ClanStatisticsWindow/ClanStatisticsWindow");
            //battle_history
            Map<ClanBattleWindowMediator, ClanBattleWindowView>(WindowId.CLAN_BATTLE_HISTORY, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/BattleClanMembersWindow/BattleClanMembersWindow");
            // chat
            Map<ClanChatWindowMediator, ClanChatWindowView>(WindowId.CLAN_CHAT, WindowType.WINDOW, "GUI/Prefabs/ChatWindow/26.ChatWindow");
            // assaults_window
            Map<AssaultsClanWindowMediator, AssaultsClanWindowView>(WindowId.CLAN_ASSAULTS, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/AssaultsClanWindow/AssaultsClanWindow");
            // ASSAULTS and CLAN_ASSAULTS take their prefabs from the same folder, but they are
            // separate files with separate view and mediator types.
            Map<AssaultsWindowMediator, AssaultsWindowView>(WindowId.ASSAULTS, WindowType.WINDOW, "GUI/Prefabs/ClanWindows/AssaultsClanWindow/AssaultsWindow");
            // change clan name
            Map<ClanChangeNamePopupMediator, ClanChangeNamePopupView>(WindowId.CLAN_CHANGE_NAME, WindowType.POPUP, "GUI/Prefabs/ClanWindows/ChangeClanNamePopup/ChangeHeroNamePopup", false);

            Map<ClanRevokeInvitePopupMediator, ClanRevokeInvitePopupView>(WindowId.CLAN_REVOKE_INVITATION, WindowType.POPUP, "GUI/Prefabs/ClanWindows/RevokeRequestMembershipPopup/RevokeRequestMembershipPopup", false);

			// INFO SCREEN
			Map<PlayerInfoWindowMediator, PlayerInfoWindowView>(WindowId.PLAYER_INFO, WindowType.WINDOW, "GUI/Prefabs/PlayerInfoWindow/47.PlayerInfoWindow");
			Map<PlayerAvatarWindowMediator, PlayerAvatarWindowView>(WindowId.PLAYER_AVATAR, WindowType.WINDOW, "GUI/Prefabs/PlayerAvatarWindow/PlayerAvatarWindow");
			Map<ClothesCraftPopUpMediator, ClothesCraftPopUpView>(WindowId.CLOTHES_CRAFT, WindowType.POPUP, "GUI/Prefabs/ClothesCraftPopup/ClothesCraftPopup", false);
			Map<PersonalAccountWindowMediator, PersonalAccountWindowView>(WindowId.PERSONAL_ACCOUNT, WindowType.WINDOW, "GUI/Prefabs/PersonalAccountWindow/45.PersonalAccountWindow");
			Map<PlayerMenuPopupMediator, PlayerMenuPopupView>(WindowId.PLAYER_MENU, WindowType.POPUP, "GUI/Prefabs/PlayerMenuPopup/PlayerMenuPopup", false);

            Map<MessagePopupMediator, MessagePopupView>(WindowId.MESSAGE_POPUP, WindowType.POPUP, "GUI/Prefabs/MessagePopup/MessagePopup", false);

            Map<ToCombineAllPopupMediator, ToCombineAllPopupView>(WindowId.COMBINE_ALL_POPUP, WindowType.POPUP, "GUI/Prefabs/ToCombineAllPopup/ToCombineAllPopup", false);

            Map<MarketUsersWindowMediator, MarketUsersWindowView>(WindowId.MARKET, WindowType.WINDOW, "GUI/Prefabs/MarketWindow/57.MarketWindow");
            Map<SendResourceWindowMediator, SendResourceWindowView>(WindowId.SEND_RESOURCE, WindowType.WINDOW, "GUI/Prefabs/MarketWindow/57.SendingResourcesWindow");
            //marches
            Map<PoolMarchGarrisonsMediator, PoolMarchGarrisonsView>(WindowId.POOL_MARCH_GARRISON, WindowType.WINDOW, "GUI/Prefabs/PoolMarchGarrisonsWindow/59.PoolMarchGarrisonsWindow");
            // MARCH_CANCEL is the one popup in the march and garrison group and passes false. The
            // windows around it load from the same folder but keep full screen on, because the
            // flags come only from each call's arguments.
            Map<MarchCancelUpPopupMediator, MarchCancelUpPopupView>(WindowId.MARCH_CANCEL, WindowType.POPUP, "GUI/Prefabs/PoolMarchGarrisonsWindow/59.MarchCancelUpPopup", false);
            Map<MarchGarrisonsDetailsWindowMediator, MarchGarrisonsDetailsWindowView>(WindowId.MARCH_GARRISON_DETAIL, WindowType.WINDOW, "GUI/Prefabs/PoolMarchGarrisonsWindow/59.MarchGarrisonsDetailsWindow");
            Map<EnemyMarchDetailsWindowMediator, EnemyMarchDetailsWindowView>(WindowId.ENEMY_MARCH_DETAIL, WindowType.WINDOW, "GUI/Prefabs/PoolMarchGarrisonsWindow/59.EnemyMarchDetailsWindow");
            Map<ReinforcementWindowMediator, ReinforcementWindowView>(WindowId.REINFORCEMENT, WindowType.WINDOW, "GUI/Prefabs/ReinforcementsWindow/60.ReinforcementsWindow");
            Map<ReinforcementsDetailsWindowMediator, ReinforcementsDetailsWindowView>(WindowId.REINFORCEMENT_DETAIL, WindowType.WINDOW, "GUI/Prefabs/ReinforcementsWindow/60.ReinforcementsDetailsWindow");

            // POST
            Map<PostWindowMediator, PostWindowView>(WindowId.POST, WindowType.WINDOW, "GUI/Prefabs/PostWindow/28.MainPostWindow");
            Map<PostDialogWindowMediator, PostDialogWindowView>(WindowId.POST_DIALOG, WindowType.WINDOW, "GUI/Prefabs/PostWindow/ChatPostWindow/28.Post_ChatWindow");
            // POST REPORT
            Map<ReportAttackDefensePVPMediator, ReportAttackDefensePVPView>(WindowId.REPORT_ATTACK_DEFENSE, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportAttackDefensePVP/55.ReportAttackDefensePVP");
            Map<ReportHelpResourcesWindowMediator, ReportHelpResourcesWindowView>(WindowId.REPORT_HELP_RESOURCES, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportHelpResourcesWindow/55.ReportHelpResourcesWindow");

            Map<ReportSendReinforcementMediator, ReportSendReinforcementView>(WindowId.REPORT_REINFORCEMENT, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportSendReinforcement/55.ReportSendReinforcement");
            // The REPORT_ ids keep both defaults and load prefabs from the
            // ReportOfTheAttackedWindow folder, even where the names of id and asset differ. For
            // example, REPORT_RECOURCE_COLLECTED loads ReportRecourceCollectedOfDeposit.
            Map<ReportCollectFromDepositMediator, ReportCollectFromDepositView>(WindowId.REPORT_RECOURCE_COLLECTED, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportRecourceCollectedOfDeposit/55.ReportRecourceCollectedOfDeposit");
            Map<ReportMonsterAttackMediator, ReportMonsterAttackView>(WindowId.REPORT_NPC, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportMonsterAttack/55.ReportMonsterAttack");
            Map<ReportUnsuccessfulMediator, ReportUnsuccessfulView>(WindowId.REPORT_UNSUCCESSFUL, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportPvpDepositSpyUnsuccessful/55.ReportPvpDepositSpyUnsuccessful");

            Map<ReportSpyWindowMediator, ReportSpyWindowView>(WindowId.REPORT_SPY, WindowType.WINDOW, "GUI/Prefabs/ReportOfTheAttackedWindow/ReportSpyWindow/55.ReportSpyWindow");

            // REPORT_COMPETITION sits in the report block by id, but its prefab lives outside the
            // ReportOfTheAttackedWindow folder.
            Map<CompetitionMailVictoryMediator, CompetitionMailVictoryView>(WindowId.REPORT_COMPETITION, WindowType.WINDOW, "GUI/Prefabs/CompetitionMailVictoryWindow/CompetitionMailVictoryWindow");
            // end POST REPORT

            // marquee
            Map<MarqueeInfoWindowMediator, MarqueeInfoWindowView>(WindowId.MARQUEE_INFO, WindowType.WINDOW, "GUI/Prefabs/InfoUpgradeWindow/35.MarqueeInfoWindow");

            // s_navigator
            Map<MapChooseIslandTypePopupMediator, MapChooseIslandTypePopupView>(WindowId.CHOISE_ISLAND_TYPE, WindowType.POPUP, "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/58.ChooseIsland_Type_Level_Popup");
            // NAVIGATOR_BONUSES is a full-screen window. The choose-island popup just above it is
            // a POPUP that also keeps the full-screen default, because it passes no false.
            Map<NavigatorBonusesWindowMediator, NavigatorBonusesWindowView>(WindowId.NAVIGATOR_BONUSES, WindowType.WINDOW, "GUI/Prefabs/NavigatorBonusesWindow/NavigatorBonusesWindow");

			//EventsWindows
			Map<AllEventsWindowMediator, AllEventsWindowView>(WindowId.ALL_EVENTS, WindowType.WINDOW, "GUI/Prefabs/EventsWindows/MainEventsWindow/52.MainEventsWindow");
			Map<DetaillEventWindowMediator, DetailEventWindowView>(WindowId.EVENT_DETAILS, WindowType.WINDOW, "GUI/Prefabs/EventsWindows/InfoEventsWindow/52.InfoEventsWindow");
			Map<EventBonusInfoPopUpMediator, EventBonusInfoPopUpView>(WindowId.EVENT_BONUS_INFO, WindowType.POPUP, "GUI/Prefabs/EventsWindows/EventsPopups/52.EventsBonusPopup", false);
            // EVENT_BONUS_MONSTER_INFO shares EventBonusInfoPopUpView with EVENT_BONUS_INFO but
            // loads the EventsMonstersPopup prefab. Two layouts therefore go through one view
            // class with different mediators.
            Map<EventBonusMonsterInfoPopUpMediator, EventBonusInfoPopUpView>(WindowId.EVENT_BONUS_MONSTER_INFO, WindowType.POPUP, "GUI/Prefabs/EventsWindows/EventsPopups/52.EventsMonstersPopup", false);
            // POINTS_CLAN_MEMBER_INFO is a full-screen window even though the event popups next to
            // it are not. The flags follow each call's arguments, not the group the call sits in.
            Map<PointsClanMemberWindowMediator, PointsClanMemberWindowView>(WindowId.POINTS_CLAN_MEMBER_INFO, WindowType.WINDOW, "GUI/Prefabs/EventsWindows/EventsPoints/52.EventsClanMembersPoints");
            // chest
            Map<CaptainChestUpPopupMediator, CaptainChestUpPopupView>(WindowId.CAPTAINS_CHEST, WindowType.POPUP, "GUI/Prefabs/CaptainChestUpPopup/CaptainChestUpPopup", false);
            //daily reward
            Map<DailyRewardUpPopupMediator, DailyRewardUpPopupView>(WindowId.DAILY_REWARD, WindowType.POPUP, "GUI/Prefabs/DailyRewardUpPopup/DailyRewardUpPopup", false);
            // тутор сообщения
			Map<TutorialAttackReportWindowMediator, TutorialReportWindowView>(WindowId.TUTORIAL_ATTACK_REPORT, WindowType.POPUP, "GUI/Prefabs/ReportOfTheAttackedWindow/TutorReportWindow01", false);
            // Both tutorial report popups use TutorialReportWindowView, each with its own prefab
            // and mediator. Both are POPUPs with full screen turned off.
            Map<TutorialDefenseReportWindowMediator, TutorialReportWindowView>(WindowId.TUTORIAL_DEFENSE_REPORT, WindowType.POPUP, "GUI/Prefabs/ReportOfTheAttackedWindow/TutorReportWindow02", false);

            // snap recovery
            Map<AuthLinkRecoveryWindowMediator, AuthBaseWindowView>(WindowId.AUTH_LINK_RECOVERY, WindowType.WINDOW, "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryBaseWindow");
            // AUTH_LINK_RECOVERY, AUTH_SELECT_SERVICE and AUTH_RECOVERY_SELECT_SERVICE all
            // register AuthBaseWindowView with the one SnapRecoveryBaseWindow prefab. The three
            // ids share a single layout and differ only in mediator, so an edit to that prefab
            // appears in all three.
            Map<AuthSelectServiceMediator, AuthBaseWindowView>(WindowId.AUTH_SELECT_SERVICE, WindowType.WINDOW, "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryBaseWindow");
            Map<AuthRecoverySelectServiceMediator, AuthBaseWindowView>(WindowId.AUTH_RECOVERY_SELECT_SERVICE, WindowType.WINDOW, "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryBaseWindow");
            Map<AuthLinkReplacePopupMediator, AuthLinkReplacePopupView>(WindowId.AUTH_LINK_REPLACE, WindowType.POPUP, "GUI/Prefabs/SnapRecoveryBaseWindows/ChangingBasePopup", false);
            Map<AuthFoundBasePopupMediator, AuthFoundBasePopupView>(WindowId.AUTH_FOUND_BASE, WindowType.POPUP, "GUI/Prefabs/SnapRecoveryBaseWindows/RecoveryBasePopup", false);
            // INFO_TWO_MESSAGE loads ConfirmationSnapRecoveryPopup from the
            // SnapRecoveryBaseWindows folder. Moving or renaming that asset means updating this
            // string as well.
            Map<InfoTwoMessagePopupMediator, InfoTwoMessagePopupView>(WindowId.INFO_TWO_MESSAGE, WindowType.POPUP, "GUI/Prefabs/SnapRecoveryBaseWindows/ConfirmationSnapRecoveryPopup", false);


            //Received Reward
            Map<ReceivedRewardWindowMediator, ReceivedRewardWindowView>(WindowId.RECEIVED_REWARD, WindowType.POPUP, "GUI/Prefabs/ReceivedRewardPopup/ReceivedRewardPopup", false);

            // Connection error
            Map<ConnectionErrorPopupMediator, ConnectionErrorPopupView>(WindowId.CONNECTION_ERROR, WindowType.POPUP, "GUI/Prefabs/ConnectionErrorPopup/ConnectionErrorPopup", false);

            //Remove Island Popup
            Map<RemoveIslandPopupWindowMediator, RemoveIslandPopupWindowView>(WindowId.REMOVE_ISLAND_POPUP, WindowType.POPUP, "GUI/Prefabs/IslandCleanPopup/IslandCleanPopup", false);

            //Info Unit Window
            Map<InfoUnitWindowMediator, InfoUnitWindowView>(WindowId.INFO_UNIT, WindowType.WINDOW, "GUI/Prefabs/InfoUnitWindow/39.InfoUnitWindow");

            // troops disband
            Map<TroopsDisbandWindowMediator, TroopsDisbandWindowView>(WindowId.TROOPS_DISBAND, WindowType.POPUP, "GUI/Prefabs/TroopsDisbandPopup/TroopsDisbandPopup", false);

            // STATISTICS
            Map<StatisticsWindowMediator, StatisticsWindowView>(WindowId.STATISTICS_WINDOW, WindowType.WINDOW, "GUI/Prefabs/StatisticsWindow/46.StatisticsWindow");
            // Prefab paths are plain string literals handed on unchanged by Map. The compiler
            // cannot catch a misspelt or outdated path, unlike a mismatched mediator and view
            // pair.
            Map<StatisticsDetailWindowMediator, StatisticsDetailWindowView>(WindowId.STATISTICS_DETAIL_WINDOW, WindowType.WINDOW, "GUI/Prefabs/StatisticsWindow/46.StatisticsDetailWindow");

            //Local notification
            Map<LocalNotificationSettingsWindowMediator, LocalNotificationSettingsWindowView>(WindowId.LOCAL_NOTIFICATION_SETTINGS, WindowType.WINDOW, "GUI/Prefabs/SettingsWindow/29.PushNotificationsWindow");

            // google achievement
            Map<GoogleAchievementMediator, GoogleAchievementView>(WindowId.GOOGLE_ACHIEVEMENT, WindowType.WINDOW, "GUI/Prefabs/AchievementsWindows/AchievementsAccountWindow");
            // The view type is in the GoogleAchievementErrorPopup namespace, which is why it is
            // written with a qualifier.
            Map<GoogleAchievementErrorMediator, Pirates.UI.Windows.GoogleAchievementErrorPopup.GoogleAchievementErrorView>(WindowId.GOOGLE_ACHIEVEMENT_ERROR, WindowType.POPUP, "GUI/Prefabs/AchievementsWindows/AchievementsAccountErrorPopup", false);

            // ERROR and CONNECTION_ERROR are separate registrations with separate prefabs and
            // mediators, and both are non-full-screen popups.
            Map<ErrorPopupMediator, ErrorPopupView>(WindowId.ERROR, WindowType.POPUP, "GUI/Prefabs/ErrorPopup/ErrorPopup", false);
            
            Map<TrainingQuestListWindowMediator, TrainingQuestListWindowView>(WindowId.GUIDE_LIST, WindowType.WINDOW, "GUI/Prefabs/TrainingQuestInfoWindow/TrainingQuestListWindow");
            // This is the last entry, and Config returns after it. A WindowId that has no Map call
            // in this method gets no mediator, view or prefab registered by this class.
            Map<TrainingQuestInfoWindowMediator, TrainingQuestInfoWindowView>(WindowId.GUIDE_INFO, WindowType.WINDOW, "GUI/Prefabs/TrainingQuestInfoWindow/TrainingQuestInfoWindow");
        }

        /// <summary>
        /// The entries above leave out the flags where they keep the default: a window is full
        /// screen, and every window is unloaded when it leaves the stack.
        /// </summary>
        private new void Map<TMediator, TView>(WindowId windowId, WindowType windowType, string prefabPath, bool isFullScreen = true, bool isNeedToUnload = true) where TMediator : BaseWindowMediator, IWindowMediator<TView> where TView : class
        {
            // This method is declared in the derived class and applies to every call in Config. C#
            // overload resolution therefore drops the base Map from the candidates, so each call,
            // including one with all five arguments, passes through here before reaching base.Map
            // with the flags already resolved. The constraints are declared here too, so the
            // mediator and view check happens at each call site in Config.
            base.Map<TMediator, TView>(windowId, windowType, prefabPath, isFullScreen, isNeedToUnload);
        }
    }
}
