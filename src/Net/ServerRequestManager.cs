/*
 * Turns client game actions into calls on the injected ServerRequest, most of them as one-to-one
 * forwards. Many calls first check whether the current location from the location model is the
 * player's own, and send only then. When the Constants.Configuration.ASYNC_REQUESTS flag is on,
 * several methods also apply the result locally without waiting for a reply: they debit prices
 * from an item storage, and they finish or cancel spell queues, upgrades, downgrades, research and
 * hero recovery in the current location's logics. Finishing a building or research also posts a
 * localized info notification.
 */
using System;
using Common.Data;
using UnityEngine;

namespace Net
{
	public class ServerRequestManager
	{
		/// <summary>
		/// The location model supplies the current location for the IsSelf checks and the local
		/// updates, and the item manager supplies the resource storages that are debited.
		/// </summary>
		[Injection.Inject]
		private Locations.LocationModel _locationModel;

		[Injection.Inject]
		private Pirates.Managers.AudioManager _audioManager;

		[Injection.Inject]
		private Pirates.Managers.ItemManager _itemManager;

		[Injection.Inject]
		private PlayerProfile _playerProfile;

		[Injection.Inject]
		private Pirates.Records.DesignData _designData;

		[Injection.Inject]
		private Pirates.Managers.LevelManager _levelManager;

		/// <summary>
		/// Every outgoing call goes through this instance; the private ServerRequest property
		/// returns the same object.
		/// </summary>
		[Injection.Inject]
		private ServerRequest _serverRequest;

		[Injection.Inject]
		private Pirates.Managers.LocalizationManager _localizationManager;

		[Injection.Inject]
		private Pirates.Managers.INotificationManager _notificationManager;

		[Injection.Inject]
		private Pirates.Managers.PreloaderManager _preloaderManager;

		[Injection.Inject]
		private NetConnection _netConnection;

		[Injection.Inject]
		private ChangeNameManager _changeNameManager;

		[Injection.Inject]
		private Pirates.Managers.ShieldManager _shieldManager;

		[Injection.Inject]
		private Records.Initialization.TimeForActionsRecordMap _timeForActionRecordMap;

		[Injection.Inject]
		private Pirates.Managers.OfferManager _offerManager;

		[Injection.Inject]
		private Integration.PurchaseManager _purchaseManager;

		public void unitsTrain(int objectId, int unitId, int quantity, bool takeResources = true)
		{
		}

		public void readSystemMails()
		{
			this.ServerRequest.readSystemMails();
		}

		public void unitsTrainCancel(int objectId, int unitId, int quantity, bool takeResources = true)
		{
		}

		public void unitsTrainFinish(int objectId)
		{
		}

		public void unitTrainFinished(int buildingId)
		{
			if (!this.IsSelf)
			{
				return;
			}
		}

		/// <summary>
		/// Out-of-range ids or quantity are only logged, and the call still proceeds. The spell's
		/// position in the building's train queue is read before sending and is passed on as
		/// appearance. The request goes out only for the player's own location.
		/// </summary>
		public void spellCreate(int objectId, int spellId, int quantity, bool takeResources = true)
		{
			if (objectId <= 0 || spellId <= 0 || quantity <= 0)
			{
				Common.Utilities.Logger.Log("[ServerRequestManager] spellCreate bug with input value");
			}
			// The queue lookup runs even when the location is not the player's own, so the current
			// location needs a spell train logic either way.
			Locations.Logics.Train.SpellTrainLogic spellTrainLogic = this._locationModel.Current.Get<Locations.Logics.Train.SpellTrainLogic>();
			int appearance = spellTrainLogic.GetQueue(objectId).GetQueuePosition(spellId);
			if (this.IsSelf)
			{
				this.ServerRequest.spellCreate(objectId, spellId, quantity, appearance);
			}
			if (Constants.Configuration.ASYNC_REQUESTS && takeResources)
			{
				Common.Utilities.Logger.LogError("not implemet");
			}
		}

		/// <summary>
		/// Same input checks as spellCreate, but no queue position is read or sent; the server call
		/// is still made only for the player's own location.
		/// </summary>
		public void spellCreateCancel(int objectId, int spellId, int quantity, bool takeResources = true)
		{
			if (objectId <= 0 || spellId <= 0 || quantity <= 0)
			{
				Common.Utilities.Logger.Log("[ServerRequestManager] spellCreateCancel bug with input value");
			}
			if (this.IsSelf)
			{
				this.ServerRequest.spellCreateCancel(objectId, spellId, quantity);
			}
			if (Constants.Configuration.ASYNC_REQUESTS && takeResources)
			{
				Common.Utilities.Logger.LogError("not implemet");
			}
		}

		/// <summary>
		/// The server call is made only for the player's own location. With ASYNC_REQUESTS the
		/// finish is still applied locally whether or not the location is the player's own.
		/// </summary>
		public void spellsCreateFinish(int objectId)
		{
			if (objectId <= 0)
			{
				Common.Utilities.Logger.Log("[ServerRequestManager] spellsCreateFinish objectId < 0");
			}
			if (this.IsSelf)
			{
				this.ServerRequest.spellsCreateFinish(objectId);
			}
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Locations.Logics.Train.SpellTrainLogic spellTrainLogic = this._locationModel.Current.Get<Locations.Logics.Train.SpellTrainLogic>();
				Locations.Components.TrainComponent queue = spellTrainLogic.GetQueue(objectId);
				// This storage is fetched by the current location's id, not by the player's user
				// id as the other debits in this class are.
				Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._locationModel.Current.Id);
				// TotalTime is integer-divided by 1000 and one is added before the price
				// conversion: 2500 gives 3, 999 gives 1 and 0 gives 1, so the argument is never
				// zero.
				int val = Pirates.Utilities.PriceConvertor.PriceTime(queue.TotalTime / 1000 + 1);
				storage.DecreaseItemValue(1, val, 1);
				// Builds one ItemQuantity for each queued element, copying id and quantity in
				// queue order, and hands the array to Finish.
				Common.Data.ItemQuantity[] array = new Common.Data.ItemQuantity[queue.Collection.Count];
				for (int i = 0; i < array.Length; i++)
				{
					Common.Data.TrainElementSummary trainElementSummary = queue.Collection[i];
					array[i] = new Common.Data.ItemQuantity();
					array[i].id = trainElementSummary.id;
					array[i].quantity = trainElementSummary.quantity;
				}
				spellTrainLogic.Finish(objectId, array);
			}
		}

		public void spellCreateFinished(int buildingId)
		{
			if (this.IsSelf)
			{
				this._serverRequest.spellCreateFinished(buildingId);
			}
		}

		/// <summary>
		/// Acts only when the current location's owner id equals the player's user id; otherwise
		/// nothing is added or sent. No ASYNC_REQUESTS check applies here: the building is added to
		/// the building manager at the given coordinates and registered with the upgrade logic
		/// before the server request goes out, so the local state already holds the new building
		/// when the request is sent.
		/// </summary>
		public void buildingBuild(int buildingId, Point coords, int objectId, bool instant, int level)
		{
			if (this._locationModel.Current.LocationInfo.ownerInfo.id != this._playerProfile.PlayerInfo.UserId)
			{
				return;
			}
			Locations.Location location = this._locationModel.Current;
			Locations.Logics.LocationUpgradeLogic locationUpgradeLogic = location.Get<Locations.Logics.LocationUpgradeLogic>();
			Locations.Managers.LocationBuildingManager locationBuildingManager = location.Get<Locations.Managers.LocationBuildingManager>();
			locationBuildingManager.Add(objectId, buildingId, 0, coords.x, coords.y, Locations.Managers.BuildingFlag.Default);
			locationUpgradeLogic.Add(objectId, instant);
			this._serverRequest.buildingBuild(buildingId, coords, objectId, instant, level);
		}

		/// <summary>
		/// Sent as a generic actionCancel with the same two leading arguments that buildingFinish
		/// passes to actionFinish.
		/// </summary>
		public void buildingCancel(int objectId)
		{
			if (this.IsSelf)
			{
				this._serverRequest.actionCancel(1, 1, objectId);
			}
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Common.Utilities.Logger.LogError("not implemet");
			}
		}

		/// <summary>
		/// Sends actionFinish without any IsSelf check. With ASYNC_REQUESTS, price is debited from
		/// resource 1 of the player's storage and the upgrade is finished locally before the
		/// notification step runs.
		/// </summary>
		public virtual void buildingFinish(int objectId, int price)
		{
			this._serverRequest.actionFinish(1, 1, objectId);
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId);
				storage.DecreaseItemValue(1, price, 1);
				this._locationModel.Current.Logics.Get<Locations.Logics.LocationUpgradeLogic>().Finish(objectId);
			}
			Locations.Managers.LocationBuildingManager locationBuildingManager = this._locationModel.Current.Managers.Get<Locations.Managers.LocationBuildingManager>();
			// No notification is shown when the building manager or the building itself is
			// missing.
			if (locationBuildingManager != null)
			{
				Locations.LocationBuilding locationBuilding = locationBuildingManager.Get(objectId);
				if (locationBuilding != null)
				{
					// A level-1 building gets BuildingComplete only when its ChangeLevel
					// time-for-action record exists and has a positive time, so a record with time
					// 0, or no record at all, shows nothing. Any other level gets UpgradeComplete.
					if (locationBuilding.Level == 1)
					{
						Records.Initialization.TimeForActionRecord timeForAction = this._timeForActionRecordMap.GetTimeForAction(locationBuilding.Id, locationBuilding.Level, Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel);
						if (timeForAction != null && timeForAction.time > 0)
						{
							this._notificationManager.NotifyInfo(this._localizationManager.Get(Pirates.UI.UIText.BuildingComplete));
						}
					}
					else
					{
						this._notificationManager.NotifyInfo(this._localizationManager.Get(Pirates.UI.UIText.UpgradeComplete));
					}
				}
			}
		}

		/// <summary>
		/// resourceId chooses the storage item that price is debited from, and defaults to 1. The
		/// server call needs IsSelf, but the ASYNC_REQUESTS local debit and finish do not.
		/// </summary>
		public void heroRecoverFinish(int objectId, int price, int resourceId = 1)
		{
			if (this.IsSelf)
			{
				this._serverRequest.heroRecoverFinish(objectId);
			}
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId);
				storage.DecreaseItemValue(resourceId, price, 1);
				Locations.Logics.HeroTreatmentLogic heroTreatmentLogic = this._locationModel.Current.Logics.Get<Locations.Logics.HeroTreatmentLogic>();
				heroTreatmentLogic.Finish(objectId);
			}
		}

		public void heroRecoverFinished(int objectId)
		{
			if (this.IsSelf)
			{
				this._serverRequest.heroRecoverFinished(objectId);
			}
		}

		public void reloadLocation()
		{
			this._serverRequest.reloadLocation();
		}

		/// <summary>
		/// Always shows ResearchComplete after sending, with no IsSelf or ASYNC_REQUESTS check.
		/// </summary>
		public virtual void researchFinished(int objectId)
		{
			this._serverRequest.researchFinished(objectId);
			this._notificationManager.NotifyInfo(this._localizationManager.Get(Pirates.UI.UIText.ResearchComplete));
		}

		/// <summary>
		/// With ASYNC_REQUESTS the research is finished locally first and then resourceType is
		/// debited by price. ResearchComplete is shown in both cases.
		/// </summary>
		public virtual void researchInstantFinish(int objectId, int price, int resourceType)
		{
			this._serverRequest.researchFinish(objectId);
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				this._locationModel.Current.Logics.Get<Locations.Logics.ResearchLogic>().Finish(objectId);
				Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId);
				storage.DecreaseItemValue(resourceType, price, 1);
			}
			this._notificationManager.NotifyInfo(this._localizationManager.Get(Pirates.UI.UIText.ResearchComplete));
		}

		/// <summary>
		/// The server call needs IsSelf. The ASYNC_REQUESTS branch looks the building up in the
		/// current location, plays a removal sound and queues the downgrade locally.
		/// </summary>
		public void buildingDowngrade(int objectId, bool instant = false)
		{
			if (this.IsSelf)
			{
				this._serverRequest.buildingDowngrade(objectId, instant);
			}
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Locations.LocationBuilding locationBuilding = this._locationModel.Current.Get<Locations.Managers.LocationBuildingManager>().Get(objectId);
				// The sound is chosen by building type: decorations and trash each get their own
				// clip, and every other type plays none.
				if (locationBuilding.Type == Pirates.Types.BuildingType.Decoration)
				{
					this._audioManager.Play("sound_remove_decor", Pirates.Managers.AudioClipChannel.Sound, 1f, false);
				}
				else if (locationBuilding.Type == Pirates.Types.BuildingType.Trash)
				{
					this._audioManager.Play("sound_remove_weed", Pirates.Managers.AudioClipChannel.Sound, 1f, false);
				}
				if (locationBuilding.Type == Pirates.Types.BuildingType.Decoration)
				{
					Common.Utilities.Logger.LogError("not implemet");
				}
				else
				{
					Pirates.Records.BuildingLevelRecord buildingLevelInfo = locationBuilding.BuildingLevelInfo;
					if (buildingLevelInfo != null)
					{
						Common.Utilities.Logger.LogError("not implemet");
					}
					// Buildings that are not decorations are queued in the downgrade logic; an
					// instant downgrade is then finished right away, in that order.
					this._locationModel.Current.Get<Locations.Logics.LocationDowngradeLogic>().Add(objectId, float.NaN, false, false);
					if (instant)
					{
						this._locationModel.Current.Get<Locations.Logics.LocationDowngradeLogic>().Finish(objectId);
					}
				}
			}
		}

		public void buildingDowngradeCancel(int objectId)
		{
			if (this.IsSelf)
			{
				this._serverRequest.buildingDowngradeCancel(objectId);
			}
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				// The local cancel happens only for a building that exists and is Removable; in
				// any other case it is skipped without a message.
				Locations.LocationBuilding locationBuilding = this._locationModel.Current.Get<Locations.Managers.LocationBuildingManager>().Get(objectId);
				if (locationBuilding != null && locationBuilding.Removable)
				{
					Pirates.Records.BuildingLevelRecord buildingLevelInfo = locationBuilding.BuildingLevelInfo;
					if (buildingLevelInfo != null)
					{
						Common.Utilities.Logger.LogError("not implemet");
					}
					this._locationModel.Current.Get<Locations.Logics.LocationDowngradeLogic>().Cancel(objectId);
				}
			}
		}

		/// <summary>
		/// Outside the player's own location, both the server request and the ASYNC_REQUESTS debit
		/// and local finish are skipped.
		/// </summary>
		public virtual void buildingDowngradeFinish(int objectId, int price)
		{
			if (this._locationModel.Current.IsSelf)
			{
				this._serverRequest.buildingDowngradeFinish(objectId);
				if (Constants.Configuration.ASYNC_REQUESTS)
				{
					Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId);
					storage.DecreaseItemValue(1, price, 1);
					this._locationModel.Current.Logics.Get<Locations.Logics.LocationDowngradeLogic>().Finish(objectId);
				}
			}
		}

		public void buildingChangeType(int objectId, int toBuildingID, bool instant)
		{
			this._serverRequest.buildingChangeType(objectId, toBuildingID, instant);
		}

		public void authByAndroid(Net.Summary.AuthByAndroidSummary authByAndroid)
		{
			this._serverRequest.authByAndroid(authByAndroid);
		}

		public void authByIOS(Net.Summary.AuthByIOSSummary authByIOS)
		{
			this._serverRequest.authByIOS(authByIOS);
		}

		/// <summary>
		/// Adds the client version string to the three credential values.
		/// </summary>
		public void userAuth(int userKey, int authTS, string authKey)
		{
			this._serverRequest.userAuth(userKey, authTS, authKey, Pirates.Utilities.ClientVersionUtilites.VersionString);
		}

		public void authByDevelopers(string userKey)
		{
			this._serverRequest.authByDevelopers(userKey);
		}

		public void versionHashes()
		{
			this._serverRequest.versionHashes();
		}

		public void getBasicInfo()
		{
			this._serverRequest.getBasicInfo();
		}

		public void getLanguages()
		{
			this._serverRequest.getLanguages();
		}

		public void getLanguage(string language)
		{
			this._serverRequest.getLanguage(language);
		}

		public void deviceInfo()
		{
		}

		public void initUserInfo()
		{
			// The offset of local time from UTC in whole minutes, truncated toward zero by the
			// cast: UTC+3 gives 180 and UTC-5:30 gives -330.
			DateTime dateTime = DateTime.Now;
			DateTime utcNow = DateTime.UtcNow;
			int utcTime = (int)(dateTime - utcNow).TotalMinutes;
			this._serverRequest.initUserInfo(utcTime);
		}

		public void settings(bool music, bool sounds, string language, bool islandEvent, bool boostComplete, bool gameTips)
		{
			this._serverRequest.settings(music, sounds, language, islandEvent, boostComplete, gameTips);
		}

		/// <summary>
		/// When not connected, nothing happens: no timer, no clouds and no request. Otherwise a
		/// debug timer named getLocation starts and the cloud preloader shows before the request is
		/// sent.
		/// </summary>
		public void getLocation(int userId)
		{
			if (this._netConnection.Connected)
			{
				DebugTime.Start("getLocation");
				this._preloaderManager.ShowClouds();
				this._serverRequest.getLocation(userId);
			}
		}

		/// <summary>
		/// Reads _locationModel.Current on each access, so the result follows whichever location is
		/// current at call time.
		/// </summary>
		private bool IsSelf
		{
			get
			{
				return this._locationModel.Current.IsSelf;
			}
		}

		/// <summary>
		/// Returns the same instance as _serverRequest, so methods that use one or the other reach
		/// the same object.
		/// </summary>
		private ServerRequest ServerRequest
		{
			get
			{
				return this._serverRequest;
			}
		}

		public void buildingsMove(Locations.Data.BuildingMove[] moves)
		{
			this._serverRequest.buildingsMove(moves);
		}

		public void readMails()
		{
			this._serverRequest.readMails();
		}

		public void readReports()
		{
			this._serverRequest.readReports();
		}

		public void getMailsChain(long id)
		{
			this._serverRequest.getMailsChain(id);
		}

		public void sendMailToFriend(long id, string text, int type)
		{
			this._serverRequest.sendMailToFriend(id, text, type);
		}

		public void getMails()
		{
			this._serverRequest.getMails();
		}

		public void clanAcceptInvitation(long mailId)
		{
			this._serverRequest.clanAcceptInvitation(mailId);
		}

		public void clanRejectInvitation(long mailId)
		{
			this._serverRequest.clanRejectInvitation(mailId);
		}

		public void clanInfo(int clanId)
		{
			this._serverRequest.clanInfo(clanId);
		}

		public void clanExcludeMember(int userId, string text)
		{
			this._serverRequest.clanExcludeMember(userId, text);
		}

		public void clanUpdateMemberRole(int userId, int role)
		{
			this._serverRequest.clanUpdateMemberRole(userId, role);
		}

		public void userAchievements()
		{
			this._serverRequest.userAchievements();
		}

		/// <summary>
		/// crystal is credited to resource 1 of the player's storage right after sending, without
		/// the ASYNC_REQUESTS check that the debits in this class need.
		/// </summary>
		public void achievementCompleteClaimed(int id, int crystal)
		{
			this._serverRequest.achievementCompleteClaimed(id);
			this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId).IncreaseItemValue(1, crystal, 1);
		}

		public void updateFriends(string[] friendIDs)
		{
			this._serverRequest.updateFriends(friendIDs);
		}

		public void getFriends()
		{
			this._serverRequest.getFriends();
		}

		public void startAttackOnFriend(int userId)
		{
			this._serverRequest.startAttackOnFriend(userId);
		}

		public void addFriend(long id)
		{
			this._serverRequest.addFriend(id);
		}

		public void removeFriend(int userId)
		{
			this._serverRequest.removeFriend(userId);
		}

		public void top(int type, int ratingtype, int param1, int param2)
		{
			this._serverRequest.top(type, ratingtype, param1, param2);
		}

		public void getFight(int id)
		{
			this._serverRequest.getFight(id);
		}

		public void fightStep(long fightId, int key, int step)
		{
			this._serverRequest.fightStep(fightId, key, step);
		}

		public void addAction(long fightId, Locations.Battle.FightActionRecord action)
		{
			this._serverRequest.addAction(fightId, action);
		}

		public void freeBuilder(int buildingId)
		{
			this._serverRequest.freeBuilder();
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Locations.Logics.LocationBuilderLogic locationBuilderLogic = this._locationModel.Current.Logics.Get<Locations.Logics.LocationBuilderLogic>();
				// With ASYNC_REQUESTS, resource 1 is debited by the price of the builder with the
				// least time left; nothing is debited when there is no builder.
				Locations.Logics.BuilderComponent builderWithMinRemainingTime = locationBuilderLogic.GetBuilderWithMinRemainingTime();
				if (builderWithMinRemainingTime != null)
				{
					// RemainingTime is cast to int, which drops any fraction toward zero, before
					// PriceTime turns it into a price.
					int count = Pirates.Utilities.PriceConvertor.PriceTime((int)builderWithMinRemainingTime.Time.RemainingTime);
					this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId).DecreaseItemValue(1, count, 1);
				}
			}
		}

		public void sendMailToClan(string text, int shareType)
		{
			this._serverRequest.sendMailToClan(text, shareType);
		}

		public void complaint(int messageId)
		{
			this._serverRequest.complaint(messageId);
		}

		public void muteUserInChat(int userId)
		{
			this._serverRequest.muteUserInChat(userId);
		}

		/// <summary>
		/// Only text is sent. price is debited locally from resource 1 only when it is positive and
		/// ASYNC_REQUESTS is on, so the default of 0 never debits.
		/// </summary>
		public void clanUnitsRequest(string text, int price = 0)
		{
			this._serverRequest.clanUnitsRequest(text);
			if (price > 0 && Constants.Configuration.ASYNC_REQUESTS)
			{
				this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId).DecreaseItemValue(1, price, 1);
			}
		}

		public void clanUnitDonate(int id, int unitId, int quantity)
		{
			this._serverRequest.clanUnitDonate(id, unitId, quantity);
		}

		public void getNotTrackedPurchases()
		{
			this._serverRequest.getNotTrackedPurchases(5);
		}

		public void rejectFriendInvite(long id)
		{
			this._serverRequest.rejectFriendInvite(id);
		}

		public void updateSingleMissions(CompletedMission[] completedMissions)
		{
			this._serverRequest.updateSingleMissions(completedMissions);
		}

		public void getSingleMissions()
		{
			this._serverRequest.getSingleMissions();
		}

		private void IncreaseItemValue(int resourceId, int count)
		{
			Pirates.Managers.ItemStorage storage = this._itemManager.GetStorage(this._playerProfile.PlayerInfo.UserId);
			Locations.Logics.WarehouseLogic warehouseLogic = this.CurrentLocation.Get<Locations.Logics.WarehouseLogic>();
			int totalWarhouseCapacity = warehouseLogic.GetTotalWarhouseCapacity(resourceId);
			int itemValue = storage.GetItemValue(resourceId, 1);
			if (count + itemValue > totalWarhouseCapacity)
			{
				storage.SetItemValue(resourceId, totalWarhouseCapacity, 1);
			}
			else
			{
				storage.IncreaseItemValue(resourceId, count, 1);
			}
		}

		private Locations.Location CurrentLocation
		{
			get
			{
				return this._locationModel.Current;
			}
		}

		public void linkDevice(string linkDeviceKey)
		{
			this._serverRequest.linkDevice(linkDeviceKey);
		}

		public void changeName(string name, ItemLevelCount item)
		{
			this._serverRequest.changeName(name, item);
		}

		public void getLinkDeviceKey()
		{
			this._serverRequest.getLinkDeviceKey();
		}

		/// <summary>
		/// Resets the shield's TutorialFinishTime to 0 and initializes the purchase plugin, and
		/// only then tells the server that the tutorial is finished.
		/// </summary>
		public void tutorialFinised()
		{
			this._shieldManager.TutorialFinishTime = 0f;
			this._purchaseManager.InitializePlugin();
			this._serverRequest.tutorialFinished();
		}

		public void getReports()
		{
			this._serverRequest.getReports();
		}

		public virtual void startRevengeFight(int id)
		{
			this._serverRequest.startRevengeFight(id);
		}

		public virtual void buildingBoost(int objectId)
		{
			this._serverRequest.buildingBoost(objectId);
			if (Constants.Configuration.ASYNC_REQUESTS)
			{
				Locations.Managers.LocationBuildingManager locationBuildingManager = this._locationModel.Current.Managers.Get<Locations.Managers.LocationBuildingManager>();
				Locations.LocationBuilding locationBuilding = locationBuildingManager.Get(objectId);
				Pirates.Records.BuildingLevelRecord record = locationBuilding.BuildingInfo.GetLevel(locationBuilding.Level);
				if (record != null)
				{
					Common.Utilities.Logger.LogError("not implemet");
				}
			}
		}

		public virtual void applyReward(int id)
		{
			this._serverRequest.applyReward(id);
		}

		public void rewardsViewed()
		{
			this._serverRequest.rewardsViewed();
		}

		public void bonusRemove(int id)
		{
			this._serverRequest.bonusRemove(id);
		}

		public void getNews()
		{
			this._serverRequest.getNews();
		}

		public void readNews(int id)
		{
			this._serverRequest.readNews(id);
		}

		public void exception(string type, string message)
		{
			this._serverRequest.exception(type, message);
		}

		public void greetingViewed()
		{
			this._serverRequest.greetingViewed();
		}

		public void onlineCampaignGetRewads(int id)
		{
			this._serverRequest.onlineCampaignGetRewads(id);
		}

		public void onlineCampaignCompleteQuestWithoutParams(int id)
		{
			this._serverRequest.onlineCampaignCompleteQuestWithoutParams(id);
		}

		public virtual void buyItem(int objectId, int level)
		{
			this._serverRequest.buyItem(objectId, level);
		}

		public virtual void developPurchase(int id)
		{
			this.ServerRequest.developPurchase(id);
		}
	}
}
