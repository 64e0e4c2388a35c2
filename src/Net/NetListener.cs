/*
 * Builds the client's message routing table. Initialize overrides NetHandler and calls
 * Add<T>(name) once per server message name, pairing each name string with the command class given
 * as T. The handlers shown here receive their payload through Execute of INetCommand<T> and
 * usually forward it to an injected manager or location logic. Types from namespaces not imported
 * here, such as Net.NetCommands and Pirates.Net, are named with their full path.
 */
using Net.Auth;
using Net.Clan;
using Net.User;

namespace Net
{
	public class NetListener : NetHandler
	{
        /// <summary>
        /// The constructor does no work; every registration happens in Initialize.
        /// </summary>
        public NetListener(){}
        /// <summary>
        /// No name string is repeated in this list. Several names differ by a single letter or
        /// plural, such as clanRequest, clansRequest and clanRequests, so editing a name can route
        /// a message to a different handler.
        /// </summary>
        protected override void Initialize ()
		{
			// system
			Add<ConnectCommand>("connect");
			Add<InitializationCommand>("initialization");
			Add<LocationCommand>("location");
		    // UserInfoCommand authorizes the profile, sets up tutorial and shield state, and may
		    // request the player's location.
		    Add<UserInfoCommand>("userInfo");
			Add<UserProfileCommand>("userProfile");
			// Both levelInfo and rating write their values straight into the profile's PlayerInfo.
			Add<LevelinfoCommand>("levelInfo");
			Add<RatingCommand>("rating");
		    Add<UserAuthInfoCommand>("userAuthInfo");
		    Add<UserAuthStateCommand>("userAuthState");
			Add<CheckSumsCommand>("checksum");
			Add<LanguagesCommand>("languages");
			Add<LanguageCommand>("language");
			Add<Net.NetCommands.MailsChainCommand>("mailsChain");
			Add<Net.NetCommands.GetMailsCommand>("mails");
			// systemMails payloads go unchecked to SystemMailManager.UpdateMails.
			Add<Pirates.Net.GetSystemMailsCommand>("systemMails");
			Add<Net.NetCommands.UnreadMailsCommand>("unreadMails");
			Add<FriendsInfoCommand>("friendsInfo");
			Add<AddFriendCommand>("addFriend");
			Add<RemoveFriendCommand>("removeFriend");
			Add<ClansListCommand>("clansList");
			// updateCooldown hands the cooldown list to ShieldManager, and shopCategory is the
			// name bound to UnwatchedShopCategoriesCommand, so message names and class names do
			// not always match.
			Add<Net.NetCommands.Shield.UpdateCooldownCommand>("updateCooldown");
			Add<Net.NetCommands.Shop.UnwatchedShopCategoriesCommand>("shopCategory");
			Add<Net.NetCommands.BattleReportsCommand>("battleReports");
			Add<Net.NetCommands.UnreadReportsCommand>("unreadReports");
			Add<ClanCreateCommand>("clanCreate");
			Add<MutedUsersCommand>("mutedUsers");
			Add<PolymorphCommand>("polymorph");
			Add<Net.NetCommands.SendInviteToFriendCommand>("sendInviteToFriend");
			Add<LayoutsLocationCommand>("layouts");
			Add<LayoutSavedCommand>("layoutSaved");
			Add<LayoutCopiedCommand>("layoutCopied");
			Add<ClanExcludeMemberCommand>("clanExcludeMember");
			Add<ClanUpdateMemberCommand>("clanUpdateMemberStatus");
			// unitsRemoveDonated is bound to UnitsRemoveDonatedCommand. UnitsRemoveCommand, whose
			// payload type is UnitsRemoveDonatedSummary, is bound to unitsRemove further down.
			Add<Net.NetCommands.UnitsRemoveDonatedCommand>("unitsRemoveDonated");
			Add<NewRewardCommand>("newReward");
			Add<NewRewardsCommand>("newRewards");
			// usersRewards passes the payload's items array to UserRewardManager.AddRewards.
			Add<UsersRewardsCommand>("usersRewards");
			Add<ClanInviteCommand>("clanInvite");
			Add<ClanUpdateInfoCommand>("clanUpdate");
			Add<Net.NetCommands.Purchases.PurchasesProcessedCommand>("purchasesProcessed");
			Add<Net.NetCommands.Purchases.NotTrackedPurchasesCommand>("notTrackedPurchases");
			Add<FightInfoCommand>("fightInfo");
			Add<FightAddActionCommand>("addActions");
			Add<RevengeCommand>("revenge");
			// endFight and fightEnded are separate names, bound to FightEndCommand and
			// FightEndedCommand respectively.
			Add<FightEndCommand>("endFight");
			Add<FightItemsCommand>("fightItems");
			Add<ActiveFightsCommand>("fightsActive");
			Add<FightStartCommand>("fightStarted");
			Add<FightEndedCommand>("fightEnded");
			Add<BaseUnderAttackCommand>("baseUnderAttack");
			Add<SingleMissionsCommand>("singleMissions");
			Add<PlayServiceBindedCommand>("playServiceBinded");
			Add<LinkDeviceInfoCommand>("linkDeviceInfo");
			Add<Pirates.Net.PlatformsLinkedCommand>("platformsLinked");
			
			Add<HeroChangeStateCommand>("heroChangeState");
			
			Add<AddHeroInventoryItem>("addHeroInventoryItem");
			Add<HeroInfoCommand>("heroInfo");
            Add<Net.NetCommands.Buildings.BuildingsMoveCommand>("buildingsMove");
            Add<Net.Buildings.BuildingBuildCommand>("buildingBuild");
            Add<Net.Buildings.BuildingCancelCommand>("buildingCancel");
            Add<Net.NetCommands.Buildings.BuildingsUpgradeCommand>("buildingsUpgrade");
            Add<Net.NetCommands.Buildings.BuildingUpgradeFinishCommand>("buildingUpgradeFinish");
            Add<Net.NetCommands.Buildings.BuildingChangeIdCommand>("buildingChangeId");
            Add<Net.NetCommands.Buildings.BuildingCollectCommand>("buildingCollect");
            Add<Net.NetCommands.Buildings.BuildingRemoveCommand>("buildingRemove");
            Add<Net.NetCommands.Buildings.BuildingRemoveCancelCommand>("buildingRemoveCancel");
            Add<Net.NetCommands.Buildings.BuildingsRechargeCommand>("buildingsRecharge");
            Add<UpdateItemsCommand>("updateItems");
            Add<AddItemsCommand>("addItems");
            Add<RemoveItemsCommand>("removeItems");
            Add<OpenRandomChestsCommand>("openRandomChests");
		    Add<BonusesUpdateCommand>("bonusesUpdate");

            // Every unit and spell handler from here through spellsRemove acts only on an
            // initialized current location whose IsSelf is false, except units, which updates
            // LocationModel.User without those checks.
            Add<Net.NetCommands.UnitsRemoveCommand>("unitsRemove");
		    Add<Net.NetCommands.UnitsTrainCommand>("unitsTrain");
			Add<Net.NetCommands.UnitFinishCommand>("unitsTrainFinish");
		    Add<Net.NetCommands.UnitCancelCommand>("unitsCancel");
		    Add<Net.NetCommands.UnitsCommand>("units");
		    // Finish and cancel for spells use the spellsCreate prefix, while spellsRemove removes
		    // stored spells through SpellStorageLogic.
		    Add<Net.NetCommands.SpellCreateCommand>("spellsCreate");
			Add<Net.NetCommands.SpellFinishCommand>("spellsCreateFinish");
			Add<Net.NetCommands.SpellCanselCommand>("spellsCreateCancel");
			Add<Net.NetCommands.SpellRemoveCommand>("spellsRemove");
            // userStatistics goes to MobileTrackedManager.Parce, and only when that manager is
            // present.
            Add<Net.Statistics.UserStatisticsCommand>("userStatistics");
	        Add<Net.NetCommands.UnreadNewsCommand>("unreadNews");
 	        Add<NewsCommand>("news");
	        Add<Net.NetCommands.OnlineCompanyDataCommand>("onlineCampaign");
			// premium and top forward their whole payloads to the Parse method of VIPManager and
			// TopManager, while serverTime stores data.time in ServerTimeManager.
			Add<Pirates.Net.VIP.VIPCommand>("premium");
			Add<Pirates.Net.ServerTimeCommand>("serverTime");
			Add<Pirates.Net.VIP.TopCommand>("top");
			Add<TimeQuestsCommand>("timeQuests");
			// userOffers reaches OfferManager.Parse only when the offers array is present.
			Add<Net.NetCommands.Shop.UserOffersCommand>("userOffers");
			Add<Net.Clan.UserClanInfoCommand>("userClanInfo");
			Add<Net.NetCommands.ClanSearchCommand>("clans");
			Add<ClanInfoCommand>("clanInfo");
			Add<Pirates.Net.NetCommands.ClansRequestCommand>("clansRequest");
			Add<Pirates.Net.NetCommands.ClansRequestsCommand>("clansRequests");
			Add<Pirates.Net.NetCommands.ClanRevokeRequestCommand>("clanRevokeRequest");
			Add<Pirates.Net.NetCommands.ClanInvitationCommand>("clanInvitation");
			Add<Pirates.Net.NetCommands.ClanRemoveInvitationCommand>("clanRemoveInvitations");
			Add<Pirates.Net.NetCommands.ClanInvitationsCommand>("clanInvitations");
			Add<Pirates.Net.NetCommands.ClanUserInvitationCommand>("clanUserInvitation");
			Add<Pirates.Net.NetCommands.ClanUserInvitationsCommand>("clanUserInvitations");
			Add<Pirates.Net.NetCommands.ClanRevokeInvitationCommand>("clanRevokeInvitation");
			Add<Pirates.Net.NetCommands.ClanRequestCommand>("clanRequest");
			Add<Pirates.Net.NetCommands.ClanRequestsCommand>("clanRequests");
			Add<Pirates.Net.NetCommands.ClanRemoveRequestCommand>("clanRemoveRequest");
			Add<Pirates.Net.NetCommands.ClanShopCommand>("clanShop");
			Add<Pirates.Net.NetCommands.ClanShopPurchaseCommand>("clanShopPurchase");
			Add<Pirates.Net.NetCommands.ClanRotationMessageCommand>("clanRotationMessage");
			Add<Pirates.Net.NetCommands.ClanRotationMessagesCommand>("clanRotationMessages");
			Add<Pirates.Net.NetCommands.ClanHelpRequestCommand>("clanHelpRequest");
			Add<Net.NetCommands.Clan.ClanHelpRequestsAddCommand>("clanHelpRequestsAdd");
			Add<Pirates.Net.NetCommands.ClanHelpRequestsCommand>("clanHelpRequests");
			Add<Pirates.Net.NetCommands.ClanUserHelpedCommand>("clanUserHelped");
			Add<Pirates.Net.NetCommands.ClanHelpRemoveCommand>("clanHelpRemove");
			Add<Pirates.Net.NetCommands.ClanItemsCommand>("clanItems");
			Add<Pirates.Net.NetCommands.UpdateClanItemsCommand>("updateClanItems");
			Add<Pirates.Net.NetCommands.ClanInvitationAlreadySentCommand>("clanInvitationAlreadySent");
			Add<Pirates.Net.NetCommands.ClanUserHelpedAllCommand>("clanUserHelpedAll");
			Add<Pirates.Net.ClanRequestAlreadySentCommand>("clanRequestAlreadySent");
			Add<Pirates.Net.NetCommands.ClanWallMessageCommand>("clanWallMessage");
			Add<Pirates.Net.NetCommands.ClanWallMessagesCommand>("clanWallMessages");
			Add<Pirates.Net.NetCommands.ClanWallMessageRemoveCommand>("clanWallMessageRemove");
			Add<Pirates.Net.NetCommands.ChatClanMessageCommand>("chatClanMessage");
			Add<ChatClanMessagesCommand>("chatClanMessages");
			Add<Pirates.Net.NetCommands.ChatCommonMessageCommand>("chatMessage");
			Add<Pirates.Net.NetCommands.ChatCommonMessagesCommand>("chatMessages");
			Add<Pirates.Net.NetCommands.ChatBanMessageCommand>("chatBanMessage");
			Add<Net.NetCommands.MailUnreadDialogueCommand>("mailUnreadDialogue");
			Add<Net.NetCommands.MailUnreadReportCommand>("mailUnreadReport");
			Add<Net.NetCommands.MailUnreadSystemCommand>("mailUnreadSystem");
			Add<Net.NetCommands.MailDialoguesCommand>("mailDialogues");
			Add<Net.NetCommands.MailReportsMessagesCommand>("mailReports");
			Add<Net.NetCommands.MailDialogueMessagesCommand>("mailDialogueMessages");
			Add<Net.NetCommands.MailSystemMessagesCommand>("mailSystemMessages");
			Add<Net.NetCommands.MailReportsMessageCommand>("mailReport");
			Add<Net.NetCommands.MailDialogueCommand>("mailDialogue");
			Add<Net.NetCommands.MailDialogueMessageCommand>("mailDialogueMessage");
			Add<Net.NetCommands.MailSystemMessageCommand>("mailSystemMessage");
			Add<Net.NetCommands.MapActionReportCommand>("mapActionReport");
			Add<ConnectionSeriesCommand>("connectionSeries");
			Add<Pirates.Net.VIP.LuckyChestCommand>("luckyChest");
			Add<Pirates.Net.VIP.LuckyChestRewardsCommand>("luckyChestRewards");
			Add<Pirates.Net.NetCommands.ChangeNameCommand>("changeName");
			// changeIcon updates PlayerInfo only for the ClanName icon type.
			Add<Pirates.Net.ChangeIconCommand>("changeIcon");
			Add<GameBonusesCommand>("gameBonuses");
			Add<CompetitionsCommand>("competitions");
			Add<Pirates.Net.VIP.CompetitionCheckpointCommand>("competitionCheckpoint");
			// confirmationReserveOffer forwards just the offer id to
			// PurchaseManager.ConfirmReserveOffer.
			Add<Net.NetCommands.Shop.ConfirmationReserveOfferCommand>("confirmationReserveOffer");
			Add<GuidesCommand>("guides");
			Add<GuideClaimedCommand>("guideClaimed");
			Add<GuideCompletedCommand>("guideCompleted");
		}
	}
}
