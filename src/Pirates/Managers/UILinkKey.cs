/*
 * Stable integer keys naming UI elements, each formed from a view name and often an element name;
 * None is 0 and the keys run from 1 to 51 without gaps.
 */
namespace Pirates.Managers
{
    public enum UILinkKey
	{
		None = 0,
		TutorialCharacterInfoView_BtnAction = 1,
		HUDEnemyBattleView_BattleItem = 2,
		MapPlayerBaseInfoWindowView_EnemyAttackButton = 3,
		MarchCreateWindowView_FillAllCellButtonComponent = 4,
		MarchCreateWindowView_SendButtonComponent = 5,
		/// <summary>
		/// Some keys name a whole view rather than a control inside it, as this one does.
		/// </summary>
		HUDEnemyBattleView = 6,
		HUDBattleDefenseView = 7,
		TutorialBlockView = 8,
		BaseHudBottomView_BaseButton = 9,
		BaseHudBottomView_ShopBuildingsButton = 10,
		BuildingsShopWindowView_DefenseButton = 11,
		/// <summary>
		/// Key 12 names a cannon-specific build button, while key 47 names the generic apply
		/// button.
		/// </summary>
		BuildingShopItemView_Defence_Cannon_BuildButton = 12,
		BuildingUIController_Defence_Cannon_ApplyButton = 13,
		ProgressPanelView_FirstProcessActionButton = 14,
		LocationBuilding_Barracks = 15,
		GarrisonButtonGuiMenuView = 16,
		CreateUnitsItemView_Pirate_First = 17,
		UnitTrainButtonGuiMenuView = 18,
		CreateTroopsConditionalContainerView_UpgradeButton = 19,
		CreateTroopsConditionalContainerView_UnitCountContainerView = 20,
		CreateTroopsConditionalContainerView_BoostUpgradeButton = 21,
		BuyAndUseObjectView_BuyAndUseObjectItemView_First_BuyItemButton = 22,
		LocationBuilding_Cannon = 23,
		GarrisonWindowView_CloseButton = 24,
		GarrisonEditUnitContainer_CountSlider = 25,
		GarrisonEditUnitContainer_AddUnitsButton = 26,
		TutorialReportWindowView_CloseButton = 27,
		BaseHudBottomView = 28,
		HUDMapArchipelagoView = 29,
		NotificationHudView = 30,
		MapArchipelagoView = 31,
		BaseHudTopView_GuideButton = 32,
		TrainingQuestListWindowView_RecommendedItemBlockView_QuestInfoButton = 33,
		TrainingQuestInfoWindowView_ButtonStart = 34,
		TrainingQuestListWindowView_CompletedBlock = 35,
		BaseHudTopView_TaskButton = 36,
		UpgradeBuildingGuiMenuView = 37,
		LocationBuilding_Academy = 38,
		AcademyResearchButtonGuiMenuView = 39,
		ResearchWindowView = 40,
		ResearchTreeWindowView = 41,
		BaseHudBottomView_TrainButton = 42,
		BuildingsShopWindowView_ResourceButton = 43,
		BuildingsShopWindowView_StrategicButton = 44,
		BuildingsShopWindowView_ArmyButton = 45,
		BuildingsShopWindowView = 46,
		BuildingUIController_ApplyButton = 47,
		SelectForCreateTroopsContainerView = 48,
		IInfoUpgradeView = 49,
		CreateTroopsWindowView = 50,
		/// <summary>
		/// New keys go after 51; because every value is explicit, reordering members leaves
		/// existing numbers unchanged.
		/// </summary>
		BonusUpgradeView = 51,
	}
}
