/*
 * HUD notification kinds backed by int, each given an explicit value. The values run from
 * BldngConstructionCompleted at 0 to CompetitionCheckPoint at 57 with no gaps or repeats, so an
 * int read from elsewhere maps to a member exactly when it lies in that range, and
 * default(NotificationType) is BldngConstructionCompleted.
 */
namespace Pirates.UI.HudNotification.Data
{
	public enum NotificationType : int
	{
		BldngConstructionCompleted 	= 0,
		BldngUpgradeCompleted 		= 1,
		BldngChTypeCompleted 		= 2,
		UnitCreationCompleted 		= 3,
		UnitHealCompleted 			= 4,
		UnitResurrectionCompleted 	= 5,
		SkillUpgrdCompleted 		= 6,
		ResearchUpgrdCompleted 		= 7,
		ChangeHeroNameSucсess 		= 8,
		ChangeAvatarSucсess 		= 9,
		ArtifactEquipped 			= 10,
		ArtifactSelfDestroyed 		= 11,
		AddedToInventory 			= 12,
		ItemUsed 					= 13,
		BnsActivated 				= 14,
		ChestReward 				= 15,
		RandomChestReward 			= 16,
		ItemBought 					= 17,
		VipStatusActivated 			= 18,
		VipStatusDeactivated 		= 19,
		RuneEncrustSuccess 			= 20,
		RuneExtractSuccess 			= 21,
		CombineResult	 			= 22,
		ArtifactBroke 				= 23,
		CraftCanceled 				= 24,
		CraftCompleted 				= 25,
		InventoryExtended 			= 26,
		QuestCompleted 				= 27,
		QuestReward 				= 28,
		SuccessfulLotBought			= 29,
		MessageSupportRecieved		= 30,
		MessageRecieved				= 31,
		MissionCompleted			= 32,
		MissionReward				= 33,
		YouWillBeAttacked			= 34,
		YourArmyOnPosition			= 35,
		YourArmyBack				= 36,
		YouWonDefence				= 37,
		YouLostDefence				= 38,
		SpyingSuccesful				= 39,
		SpyingUnSuccesful			= 40,
		YourRecivedTroops			= 41,
		TradeGalleySent				= 42,
		TradeGalleyArrived			= 43,
		RewardAfterMonsterHit		= 44,
		CityMovement				= 45,
		PlayerLeftClan				= 46,
		PlayerExpelledFromClan		= 47,
		NewPlayerJoinedClan			= 48,
		ClanMembersHelp				= 49,
		PlayerDemotedInClan			= 50,
		PlayerPromotedInClan		= 51,
		YouBoughtItemInClanShop		= 52,
		YouBoughtItemToClanShop		= 53,
		ClanInvitationConfirmed		= 54,
		AccountLinkedToService		= 55,
		AccountUnLinkedFromService	= 56,
		/// <summary>
		/// Every value is written out by hand, so a new member needs the next free number, 58, to
		/// keep the run without gaps.
		/// </summary>
		CompetitionCheckPoint		= 57
	}
}
