/*
 * Builds the client's outgoing command messages for the game server, with one method per command.
 * Each command method puts its arguments into a nested JObject of named fields, wraps that in an
 * outer JObject whose single key names the command (usually spelled like the method), and passes
 * the result once to the Send method inherited from ServerSendRequest. Commands that change game
 * state add a "time" field read through the Now property from the injected server-time manager, so
 * that field must be injected before any of them run. Commands without a time field never touch
 * it. The class keeps no state between calls and imposes no order on them.
 */
using System.Collections.Generic;
using Injection;
using Common.Data;

namespace Net
{
	/// <summary>
	/// The one inherited member used here is Send. Most command methods are virtual, so a subclass
	/// can replace a single command and leave the rest alone. Methods declared without virtual,
	/// such as the clan shop, wall and help commands and most of the fight, item and rune commands
	/// further down, cannot be overridden.
	/// </summary>
	public class ServerRequest : ServerSendRequest
	{
		/// <summary>
		/// Set through the Inject attribute rather than by the empty constructor. While it is still
		/// null, reading Now throws NullReferenceException, and so does every command that adds a
		/// "time" field.
		/// </summary>
		[Inject]
		private Managers.ServerTimeManager _serverTimeManager;
		
		/// <summary>
		/// Does nothing. The time manager can only be attached after construction, so a freshly
		/// built instance can send untimed commands but not timed ones.
		/// </summary>
		public ServerRequest()
		{
		}
		
		/// <summary>
		/// Reads the manager's clock on every access and caches nothing. Each "time" field
		/// therefore holds the server time at the moment the calling method builds its payload. Two
		/// commands built one after another carry different values if the clock has moved.
		/// </summary>
		public double Now
		{
			get
			{
				return _serverTimeManager.Now;
			}
		}
		
		/// <summary>
		/// Sends only the user key and no time. It never reads Now, so it works even before the
		/// time manager is injected, which suits a login step.
		/// </summary>
		public virtual void authByDevelopers(string userKey)
		{
			this.Send(
				                    new JObject { {"authByDevelopers", 
					                new JObject { {"userKey", userKey} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The ItemLevelCount is placed into the payload as an object, not split into fields. How
		/// it is turned into wire data is left to JObject and Send. The instant flag travels beside
		/// it unchanged.
		/// </summary>
		public virtual void unitsTrain(ItemLevelCount item, bool instant)
		{
			this.Send(
				                    new JObject { {"unitsTrain", 
					                new JObject { {"item", item}, {"instant", instant}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Same layout as unitsTrain, but carries an array under the plural key "items", so several
		/// unit stacks go in one message.
		/// </summary>
		public virtual void unitsTreat(ItemLevelCount[] items, bool instant)
		{
			this.Send(
				                    new JObject { {"unitsTreat", 
					                new JObject { {"items", items}, {"instant", instant}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Unlike treating and training, this sends no instant flag, only the items and the time.
		/// </summary>
		public virtual void unitsRevive(ItemLevelCount[] items)
		{
			this.Send( 
				                    new JObject { {"unitsRevive", 
					                new JObject { {"items", items}, {"time", Now} } 
				                } } 
			); 
		}
		
		/// <summary>
		/// The source and target slots are sent as whole BuildingIdSlot objects. The moved units go
		/// under the singular key "item", not "units".
		/// </summary>
		public virtual void unitsMove(Net.Summary.BuildingIdSlot from, Net.Summary.BuildingIdSlot to, Locations.Logics.GarrisonItemLevelCount units)
		{
			this.Send(
				                    new JObject { {"unitsMove", 
					                new JObject { {"from", from}, {"to", to}, {"item", units}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The objectId parameter goes out under the key "buildingId", and slotId names the slot
		/// inside that building.
		/// </summary>
		public virtual void unitsSwap(Locations.Logics.GarrisonItemLevelCount item, int objectId, int slotId)
		{
			this.Send(
				                    new JObject { {"unitsSwap", 
					                new JObject { {"item", item}, {"buildingId", objectId}, {"slotId", slotId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Only the building id and the time are sent. Which units are dismissed is not chosen
		/// here.
		/// </summary>
		public virtual void unitsDismissGarrison(int objectId)
		{
			this.Send(
				                    new JObject { {"unitsDismissGarrison", 
					                new JObject { {"time", Now}, {"buildingId", objectId} } 
				                } } 
			);
		}
		
		/// <summary>
		/// перемещает юнита с позиции current на newPosition
		/// </summary>
		public virtual void unitsChangeSlotOrder(int buildingId, int current, int newPosition)
		{
			// The target position is sent under the short key "new". The building and current
			// position go under their own keys, and the time is added as for other unit moves.
			this.Send(
				                    new JObject { {"unitsChangeSlotOrder", 
					                new JObject { {"buildingId  ", buildingId}, {"current ", current}, {"new", newPosition}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Sends an array of stacks under "items", while unitsRemove below sends a single stack
		/// under "item".
		/// </summary>
		public virtual void unitsRemoveWounded(ItemLevelCount[] removeUnits)
		{
			this.Send(
				                    new JObject { {"unitsRemoveWounded", 
					                new JObject { {"items", removeUnits}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The parameter is plural in name but holds a single ItemLevelCount, sent under the
		/// singular key "item".
		/// </summary>
		public virtual void unitsRemove(ItemLevelCount removeUnits)
		{
			this.Send(
				                    new JObject { {"unitsRemove", 
					                new JObject { {"item", removeUnits}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Carries the queue slot in queueId beside the spell and how many to make. The cancel
		/// command below has no queueId.
		/// </summary>
		public virtual void spellCreate(int objectId, int spellId, int quantity, int queueId)
		{
			this.Send(
				                    new JObject { {"spellCreate", 
					                new JObject { {"objectId", objectId}, {"spellId", spellId}, {"quantity", quantity}, {"queueId", queueId}, {"time", Now} } 
				                } } 
			); 
		}

		/// <summary>
		/// Mirrors spellCreate without a queue id, so the cancel is keyed by object, spell and
		/// quantity.
		/// </summary>
		public virtual void spellCreateCancel(int objectId, int spellId, int quantity)
		{
			this.Send(
				                    new JObject { {"spellCreateCancel", 
					                new JObject { {"objectId", objectId}, {"spellId", spellId}, {"quantity", quantity}, {"time", Now} } 
				                } } 
			); 
		}

		/// <summary>
		/// spellsCreateFinish (plural) and spellCreateFinished below carry identical payloads, the
		/// object id plus the time. Only the command key tells them apart.
		/// </summary>
		public virtual void spellsCreateFinish(int objectId)
		{
			this.Send(
				                    new JObject { {"spellsCreateFinish", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void spellCreateFinished(int objectId)
		{
			this.Send(
				                    new JObject { {"spellCreateFinished", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                }} 
			);
		}
		
		/// <summary>
		/// The state is a plain int. Its meaning is not defined in this class, and it is sent as
		/// given.
		/// </summary>
		public virtual void heroChangeState(int objectId, int state)
		{
			this.Send(
				                    new JObject { {"heroChangeState", 
					               new JObject { {"objectId", objectId}, {"time", Now}, {"state", state} } 
				     } } 
			); 
		}
		
		/// <summary>
		/// heroRecoverFinish and heroRecoverFinished build the same payload and differ only in the
		/// command key, like the other Finish/Finished pairs in this class.
		/// </summary>
		public virtual void heroRecoverFinish(int objectId)
		{
			this.Send(
				                    new JObject { {"heroRecoverFinish", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void heroRecoverFinished(int objectId)
		{
			this.Send(
				                    new JObject { {"heroRecoverFinished", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The instant flag is sent alongside the research item, as for other instant-capable
		/// commands.
		/// </summary>
		public virtual void heroItemResearchStart(int objectId, int itemId, bool instant)
		{
			this.Send( 
				                    new JObject { {"heroItemResearchStart", 
					                new JObject { {"objectId", objectId}, {"itemId", itemId}, {"time", Now}, {"instant", instant} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Identified by the object id alone. No item id is sent, so at most one research per
		/// object is named by this message.
		/// </summary>
		public virtual void heroItemResearchCancel(int objectId)
		{
			this.Send(
				                    new JObject { {"heroItemResearchCancel", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}

		public virtual void heroItemResearchFinish(int objectId)
		{
			this.Send(
				                    new JObject { {"heroItemResearchFinish", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void heroItemResearchFinished(int objectId)
		{
			this.Send(
				                    new JObject { {"heroItemResearchFinished", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The objectId parameter goes out under the key "buildingId".
		/// </summary>
		public virtual void heroChangeBuilding(int objectId)
		{
			this.Send(
				                    new JObject { {"heroChangeBuilding", 
					                new JObject { {"buildingId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Has no arguments besides the time, so it reads Now and needs the injected time manager.
		/// </summary>
		public virtual void reloadLocation()
		{ 
			this.Send(
				                    new JObject { {"reloadLocation", 
					                new JObject { {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Carries two separate ids, buildingId and objectId, plus a Point for coords and a level.
		/// Both ids are sent exactly as passed.
		/// </summary>
		public virtual void buildingBuild(int buildingId, Point coords, int objectId, bool instant, int level)
		{
			this.Send( 
				                    new JObject { {"buildingBuild", 
					                new JObject { {"buildingId", buildingId}, {"coords", coords}, {"objectId", objectId}, {"instant", instant}, {"level", level}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Upgrades several buildings in one message. The int array is sent as given, so an empty
		/// array still produces a message with an empty list.
		/// </summary>
		public virtual void buildingsUpgrade(int[] objectIds, bool instant)
		{
			this.Send(
				                    new JObject { {"buildingsUpgrade", 
					                new JObject { {"objectIds", objectIds}, {"time", Now}, {"instant", instant} } 
				                } } 
			);
		}
		
		/// <summary>
		/// researchFinish and researchFinished send the same object id and time, and only the
		/// command key differs.
		/// </summary>
		public virtual void researchFinish(int objectId)
		{
			this.Send(
				                    new JObject { {"researchFinish", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void researchFinished(int objectId)
		{
			this.Send(
				                    new JObject { {"researchFinished", 
					                new JObject { {"objectId", objectId}, {"time", Now} }
				                } } 
			);
		}
		
		/// <summary>
		/// The instant flag follows the same convention as upgrades and builds.
		/// </summary>
		public virtual void buildingDowngrade(int objectId, bool instant)
		{
			this.Send(
				                    new JObject { {"buildingDowngrade", 
					                new JObject { {"objectId", objectId}, {"instant", instant}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void buildingDowngradeCancel(int objectId)
		{
			this.Send(
				                    new JObject { {"buildingDowngradeCancel", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}

		public virtual void buildingDowngradeFinish(int objectId)
		{
			this.Send(
				                    new JObject { {"buildingDowngradeFinish", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The toBuildingID parameter is sent under "toBuildingId" with a lowercase d in the key.
		/// </summary>
		public virtual void buildingChangeType(int objectId, int toBuildingID, bool instant)
		{
			this.Send(
				                    new JObject { {"buildingChangeType", 
					                new JObject { {"objectId", objectId}, {"toBuildingId", toBuildingID}, {"time", Now}, {"instant", instant} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Copies four fields from the summary into a flat payload: deviceId, androidId, clientInfo
		/// and androidIdAvailable. The summary object itself is not sent, and no time is read.
		/// </summary>
		public virtual void authByAndroid(Summary.AuthByAndroidSummary androidAuth)
		{
			this.Send(
				                    new JObject { {"authByAndroid", 
					                new JObject { {"deviceId", androidAuth.deviceId}, {"androidId", androidAuth.androidId}, {"clientInfo", androidAuth.clientInfo}, {"androidIdAvailable", androidAuth.androidIdAvailable} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Reads deviceId, ifa and clientInfo from the iOS summary into a flat payload without a
		/// time field.
		/// </summary>
		public virtual void authByIOS(Summary.AuthByIOSSummary iosSummary)
		{
			this.Send(
				                    new JObject { {"authByIOS", 
					                new JObject { {"deviceId", iosSummary.deviceId}, {"ifa", iosSummary.ifa}, {"clientInfo", iosSummary.clientInfo} } 
				                } } 
			);
		} 

		/// <summary>
		/// platformId is cast to int, so the enum travels as its numeric value rather than its
		/// name. The other six summary fields are copied across as they are.
		/// </summary>
		public virtual void authByService(Summary.AuthByServiceSummary summary)
		{
			this.Send(
				                    new JObject { {"authByService", 
					                new JObject { {"platformId", (int)summary.platformId}, {"deviceId", summary.deviceId}, {"token", summary.token}, {"viewerId", summary.viewerId}, {"advertiseId", summary.advertiseId}, {"advertiseIdAvailable", summary.advertiseIdAvailable}, {"clientInfo", summary.clientInfo} } 
				                } } 
			);
		}

		/// <summary>
		/// No time field, so this login step does not depend on the time manager. authTS and
		/// userKey are ints, and authKey and version are strings.
		/// </summary>
		public virtual void userAuth(int userKey, int authTS, string authKey, string version)
		{
			this.Send(
				                    new JObject { {"userAuth", 
					                new JObject { {"authKey", authKey}, {"authTS", authTS}, {"userKey", userKey}, {"version", version} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The argument object is an empty JObject rather than null, so the command value is always
		/// an object even when there are no arguments.
		/// </summary>
		public virtual void versionHashes()
		{
			this.Send(
				                    new JObject { {"versionHashes", 
					                new JObject () 
				                } } 
			); 
		}

		/// <summary>
		/// Same empty-argument form as versionHashes.
		/// </summary>
		public virtual void getBasicInfo()
		{
			this.Send(	                
				                    new JObject { {"getBasicInfo", 
					                new JObject () 
				                } } 
			);
		}
		
		/// <summary>
		/// Requests the language list with an empty argument object.
		/// </summary>
		public virtual void getLanguages()
		{
			this.Send(                
				                    new JObject { {"getLanguages", 
					                new JObject () 
				                } } 
			);
		}
		
		/// <summary>
		/// Names one language by its string code, with no time field.
		/// </summary>
		public virtual void getLanguage(string language)
		{
			this.Send(              
				                    new JObject { {"getLanguage", 
					                new JObject { {"language", language} } 
				                } } 
			);
		}
		
		/// <summary>
		/// All eight values are strings, including the memory figures, so callers must format
		/// numbers before passing them. The payload is flat, with one key per parameter.
		/// </summary>
		public virtual void deviceInfo(string clientType, string language, string languages, string osVersion, string productModel, string productName, string memoryUsed, string memoryFree)
		{
			this.Send(
				                    new JObject { {"deviceInfo", 
					                new JObject { {"clientType", clientType}, {"language", language}, {"languages", languages}, {"osVersion", osVersion}, {"productModel", productModel}, {"productName", productName}, {"memoryUsed", memoryUsed}, {"memoryFree", memoryFree} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The offset is sent under the key "UTC". For example, a caller passing 180 produces
		/// {"initUserInfo":{"UTC":180}}.
		/// </summary>
		public virtual void initUserInfo(int deltaWithUTC)
		{
			this.Send(
				                    new JObject { {"initUserInfo", 
					                new JObject { {"UTC", deltaWithUTC} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Sends all six settings together every time, so a caller changing one flag must still
		/// pass the current values of the other five.
		/// </summary>
		public virtual void settings(bool music, bool sounds, string language, bool islandEvent, bool boostComplete, bool gameTips)
		{   
			this.Send(
				                    new JObject { {"settings", 
					                new JObject { {"music", music}, {"sounds", sounds}, {"language", language}, {"islandEvent", islandEvent}, {"boostComplete", boostComplete}, {"gameTips", gameTips} } 
				                } } 
			);
		}

		/// <summary>
		/// Carries the location id plus the time. This is one of the few read-style requests that
		/// includes Now.
		/// </summary>
		public virtual void getLocation(int id)
		{
			this.Send(
				                    new JObject { {"getLocation", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Another empty-argument request, with no time field.
		/// </summary>
		public virtual void layoutsGet()
		{
			this.Send(                
				                    new JObject { {"layoutsGet", 
					                new JObject() 
				                } } 
			);
		}
		
		/// <summary>
		/// The list of BuildingLayoutSummary objects goes in as one value under "list", next to the
		/// layout id. An empty list is still sent.
		/// </summary>
		public virtual void layoutSave(int id, List<Summary.BuildingLayoutSummary> list)
		{
			this.Send(
				                    new JObject { {"layoutSave", 
					                new JObject { {"id", id}, {"list", list} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Takes two layout indices, from and to, and sends them unchanged.
		/// </summary>
		public virtual void layoutCopy(int from, int to)
		{
			this.Send(
				                    new JObject { {"layoutCopy", 
					                new JObject { {"from", from}, {"to", to} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The moves array is sent under "list", not "moves", together with the time.
		/// </summary>
		public virtual void buildingsMove(Locations.Data.BuildingMove[] moves)
		{
			this.Send(
				                    new JObject { {"buildingsMove", 
					                new JObject { {"list", moves}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// An empty-argument request for shop categories.
		/// </summary>
		public virtual void shopCategory()
		{
			this.Send(
				                    new JObject { {"shopCategory", 
					                new JObject() 
				                } } 
			);
		}
		
		/// <summary>
		/// The parameter name is spelled categoris, but the wire key is "categories".
		/// </summary>
		public virtual void watchedShopCategories(List<string> categoris)
		{
			this.Send(
				                    new JObject { {"watchedShopCategories", 
					                new JObject { {"categories", categoris} } 
				                } } 
			);
		}

		/// <summary>
		/// Written on one line, but it builds the same two-level shape as the multi-line methods.
		/// </summary>
		public virtual void clansList()
		{
			this.Send( new JObject { { "clansList", new JObject () } } );
		}

		public virtual void clansSearch(string text)
		{
			// Calls Send without this, which resolves to the same inherited method.
			Send( new JObject { { "clansSearch", new JObject { { "text", text } } } } );
		}

		public virtual void readMails()
		{
			this.Send(                
				                    new JObject { {"readMails",
					                new JObject () 
				                } } 
			);
		}
		
		public virtual void readReports()
		{
			this.Send(                
				                    new JObject { {"readReports", 
					                new JObject () 
				                } } 
			);
		}

		/// <summary>
		/// The id is a long, as with the other mail commands that name a chain or dialogue.
		/// </summary>
		public virtual void getMailsChain(long id)
		{
			this.Send(
				                    new JObject { {"getMailsChain", 
					                new JObject {{"id", id}} 
				                } } 
			);
		}

		/// <summary>
		/// The friend id is a long, and type is a plain int sent unchanged beside the text.
		/// </summary>
		public virtual void sendMailToFriend(long id, string text, int type)
		{
			this.Send(
				                    new JObject { {"sendMailToFriend", 
					                new JObject { {"id", id}, {"text", text}, {"type", type} } 
				                } } 
			);
		}

		public virtual void getMails()
		{
			this.Send(
				                    new JObject { {"getMails", 
					                new JObject () 
				                } } 
			);
		}

		/// <summary>
		/// shareType is an int passed through as given.
		/// </summary>
		public virtual void sendMailToClan(string text, int shareType)
		{
			this.Send(                
				                    new JObject { {"sendMailToClan", 
					                new JObject { {"text", text}, {"shareType", shareType} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Marks system mails read with an empty argument object. No ids are sent, unlike
		/// mailReadSystemMessages below.
		/// </summary>
		public virtual void readSystemMails()
		{
			this.Send(                
				                    new JObject { {"readSystemMails", 
					                new JObject () 
				                } } 
			);
		}

		/// <summary>
		/// Takes a long id, while mailSendMessage below takes an int id for its dialogue.
		/// </summary>
		public virtual void mailGetDialogue(long id)
		{
			this.Send(
				                    new JObject { {"mailGetDialogue", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		/// <summary>
		/// The dialogue id here is an int, sent under "id" with the message text.
		/// </summary>
		public virtual void mailSendMessage(int id, string text)
		{
			this.Send(
				                    new JObject { {"mailSendMessage", 
					                new JObject { {"id", id}, {"text", text} } 
				                } } 
			);
		}

		/// <summary>
		/// Marks several dialogues read at once. The long array goes under "objectIds".
		/// </summary>
		public virtual void mailReadDialogues(long[] objectIds)
		{
			this.Send(                
				                    new JObject { {"mailReadDialogues", 
					                new JObject {{"objectIds", objectIds}} 
				                } } 
			);
		}

		/// <summary>
		/// Deletes dialogues by the same kind of id array as the read command above.
		/// </summary>
		public virtual void mailDeleteDialogues(long[] objectIds)
		{
			this.Send(
				                    new JObject { {"mailDeleteDialogues", 
					                new JObject {{"objectIds", objectIds}} 
				                } } 
			);
		}

		/// <summary>
		/// Uses the same "objectIds" layout as the dialogue commands, but the command key selects
		/// system messages.
		/// </summary>
		public virtual void mailReadSystemMessages(long[] objectIds)
		{
			this.Send(                
				                    new JObject { {"mailReadSystemMessages", 
					                new JObject { {"objectIds", objectIds} } 
				                } } 
			);
		}

		/// <summary>
		/// Uses the same id-array layout, for deleting system messages.
		/// </summary>
		public virtual void mailDeleteSystemMessages(long[] objectIds)
		{
			this.Send(                
				                    new JObject { {"mailDeleteSystemMessages", 
					                new JObject { {"objectIds", objectIds} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Asks for one report by its long id.
		/// </summary>
		public virtual void mailGetReport(long id)
		{
			this.Send(                
				                    new JObject { {"mailGetReport", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Reports follow the same read/delete pair pattern as dialogues and system messages.
		/// </summary>
		public virtual void mailReadReports(long[] objectIds)
		{
			this.Send(
				                    new JObject { {"mailReadReports", 
					                new JObject { {"objectIds", objectIds} } 
				                } } 
			);
		}
		
		public virtual void mailDeleteReports(long[] objectIds)
		{
			this.Send(                
				                    new JObject { {"mailDeleteReports", 
					                new JObject { {"objectIds", objectIds} } 
				                } } 
			);
		}

		/// <summary>
		/// Sends every clan field in one message plus the time. requiredRating is taken from the
		/// caller here, while clanUpdate below always sends zero.
		/// </summary>
		public virtual void clanCreate(string icon, int joinType, int requiredRating, string name, string region, string description)
		{
			this.Send(                
				                    new JObject { {"clanCreate", 
					                new JObject { {"icon", icon}, {"joinType", joinType}, {"requiredRating", requiredRating}, {"name", name}, {"region", region}, {"description", description}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Overloaded by the id's type. A long argument, such as a mail id, binds here, while an
		/// int argument binds to the int overload further down. Both send the same {"id": ...}
		/// payload.
		/// </summary>
		public virtual void clanAcceptInvitation(long mailId)
		{
			this.Send(                
				                    new JObject { {"clanAcceptInvitation", 
					                new JObject { {"id", mailId} } 
				                } } 
			);
		}

		/// <summary>
		/// Same long/int overload split as clanAcceptInvitation. This overload takes a long.
		/// </summary>
		public virtual void clanRejectInvitation(long mailId)
		{
			this.Send(
				                    new JObject { {"clanRejectInvitation", 
					                new JObject { {"id", mailId} } 
				                } } 
			);
		}

		/// <summary>
		/// Requests one clan's info by its int id.
		/// </summary>
		public virtual void clanInfo(int clanId)
		{
			this.Send(                
				                    new JObject { {"clanInfo", 
					                new JObject { {"id", clanId} } 
				                } } 
			);
		}

		/// <summary>
		/// Leaves the current clan. No clan id is sent.
		/// </summary>
		public virtual void clanLeave()
		{
			this.Send(                
				                    new JObject { {"clanLeave", 
					                new JObject () 
				                } } 
			);
		}

		/// <summary>
		/// clanJoin and clanJoinRequest send identical payloads, and only the command key separates
		/// a direct join from a request.
		/// </summary>
		public virtual void clanJoin(int clanId)
		{
			this.Send(                
				                    new JObject { {"clanJoin", 
					                new JObject { {"id", clanId} } 
				                } } 
			);
		}

		public virtual void clanJoinRequest(int clanId)
		{
			this.Send(
				                    new JObject { {"clanJoinRequest", 
					                new JObject { {"id", clanId} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The user id goes under "id", not "userId", unlike the promote, demote and kick commands
		/// below.
		/// </summary>
		public virtual void clanExcludeMember(int userId, string text)
		{
			this.Send(
				                    new JObject { {"clanExcludeMember", 
					                new JObject { {"id", userId}, {"text", text} } 
				                } } 
			);
		}

		/// <summary>
		/// Sent under the command key "clanUpdateMemberStatus", with the role value under "status".
		/// The method name does not match the wire names.
		/// </summary>
		public virtual void clanUpdateMemberRole(int userId, int role)
		{
			this.Send(
				                    new JObject { {"clanUpdateMemberStatus", 
					                new JObject { {"id", userId}, {"status", role} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Invites a user by id, under the key "userId".
		/// </summary>
		public virtual void clanInvitation(int userId)
		{
			this.Send(                
				                    new JObject { {"clanInvitation", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Promote, demote and kick all send only the target user id under "userId".
		/// </summary>
		public virtual void clanPromoteUser(int userId)
		{
			this.Send(                
				                    new JObject { {"clanPromoteUser", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}
		
		public virtual void clanDemoteUser(int userId)
		{
			this.Send( 
				                    new JObject { {"clanDemoteUser", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}
		
		public virtual void clanKickUser(int userId)
		{
			this.Send(
				                    new JObject { {"clanKickUser", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}

		/// <summary>
		/// The int overload. A literal such as clanAcceptInvitation(7) binds here, not to the long
		/// version above, and both produce the same payload.
		/// </summary>
		public virtual void clanAcceptInvitation(int id)
		{
			this.Send(                
				                    new JObject { {"clanAcceptInvitation", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The int counterpart of the long clanRejectInvitation above.
		/// </summary>
		public virtual void clanRejectInvitation(int id)
		{
			this.Send(                
				                    new JObject { {"clanRejectInvitation", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		/// <summary>
		/// Withdraws an invitation by the invited user's id.
		/// </summary>
		public virtual void clanRevokeInvitation(int userId)
		{
			this.Send(
				                    new JObject { {"clanRevokeInvitation", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}

		/// <summary>
		/// Accept and reject of join requests differ only in the command key.
		/// </summary>
		public virtual void clanAcceptJoinRequest(int userId)
		{
			this.Send(
				                    new JObject { {"clanAcceptJoinRequest", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}

		public virtual void clanRejectJoinRequest(int userId)
		{
			this.Send(                
				                    new JObject { {"clanRejectJoinRequest", 
					                new JObject { {"userId", userId} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Not virtual, unlike its neighbours. The clan id goes under "id".
		/// </summary>
		public void clanRevokeJoinRequest(int clanId)
		{
			this.Send(                
				                    new JObject { {"clanRevokeJoinRequest", 
					                new JObject { {"id", clanId} } 
				                } } 
			);
		}

		/// <summary>
		/// requiredRating is always sent as 0 whatever the clan's current value. Callers cannot
		/// change it through this method.
		/// </summary>
		public virtual void clanUpdate(string description, int joinType, string region)
		{
			this.Send(
				                    new JObject { {"clanUpdate", 
					                new JObject { {"description", description}, {"joinType", joinType}, {"requiredRating", 0}, {"region", region}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// From here the clan methods are not virtual. This one asks for the clan shop with no
		/// arguments.
		/// </summary>
		public void clanShop()
		{
			this.Send( 
				                    new JObject { {"clanShop", 
					                new JObject() 
				                } } 
			);
		}

		/// <summary>
		/// Unlike most item commands, this copies id, level and count into a fresh nested JObject
		/// instead of passing the ItemLevelCount object. The wire form is therefore fixed to those
		/// three keys.
		/// </summary>
		public void clanPurchaseItem(ItemLevelCount item)
		{
			this.Send( 
				                    new JObject { {"clanPurchaseItem", 
					                new JObject { { "item", new JObject { {"id", item.id}, {"level", item.level}, {"count", item.count} } } } 
				                } } 
			);
		}

		/// <summary>
		/// Builds the same three-key item object as clanPurchaseItem, under a different command
		/// key.
		/// </summary>
		public void clanBuyItem(ItemLevelCount item)
		{
			this.Send( 
				                    new JObject { {"clanBuyItem", 
					                new JObject { { "item", new JObject { {"id", item.id}, {"level", item.level}, {"count", item.count} } } } 
				                } } 
			);
		}

		public void clanWall()
		{
			this.Send(
				                    new JObject { {"clanWall", 
					                new JObject() 
				                } } 
			);
		}

		/// <summary>
		/// The message string goes under "text".
		/// </summary>
		public void clanWallSendMessage(string message)
		{
			this.Send(
				                    new JObject { {"clanWallSendMessage", 
					                new JObject { {"text", message} } 
				                } } 
			);
		}

		/// <summary>
		/// Deletes one wall message by its object id.
		/// </summary>
		public void clanWallDeleteMessage(int objectId)
		{
			this.Send(                
				                    new JObject { {"clanWallDeleteMessage", 
					                new JObject { {"objectId", objectId} } 
				                } } 
			);
		}

		/// <summary>
		/// Both enum arguments are cast to int, so they travel as numbers. The time is added.
		/// </summary>
		public void clanCallForHelp(int objectId, Pirates.Types.GameObjectType objectType, Pirates.Types.GameActionType actionType)
		{
			this.Send(                
				                    new JObject { {"clanCallForHelp", 
					                new JObject { {"objectId", objectId}, {"objectType", (int)objectType}, {"actionType", (int)actionType}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The requestId is a long, while userId is an int.
		/// </summary>
		public void clanComeToHelp(int userId, long requestId)
		{
			this.Send(                
				                    new JObject { {"clanComeToHelp", 
					                new JObject { {"userId", userId}, {"requestId", requestId}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Two parallel arrays are sent as given. Their lengths are not compared here.
		/// </summary>
		public void clanComeToHelpAll(int[] userIds, long[] requestIds)
		{
			this.Send(
				                    new JObject { {"clanComeToHelpAll", 
					                new JObject { {"userIds", userIds}, {"requestIds", requestIds}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Carries an ItemLevelCount with the new name, like changeName and changeBaseName further
		/// down.
		/// </summary>
		public void changeClanName(string name, ItemLevelCount item)
		{
			this.Send(
				                    new JObject { {"changeClanName", 
					                new JObject { {"name", name}, {"item", item} } 
				                } } 
			);
		}

		public void changeClanIcon(string icon, ItemLevelCount item)
		{
			this.Send( 
				                    new JObject { {"changeClanIcon", 
					                new JObject { {"icon", icon}, {"item", item} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Global and clan chat differ only in the command key. Both send just "text".
		/// </summary>
		public virtual void sendChatMessage(string text)
		{
			this.Send(
				                    new JObject { {"sendChatMessage", 
					                new JObject { {"text", text} } 
				                } } 
			);
		}

		public virtual void sendChatClanMessage(string text)
		{
			this.Send(
				                    new JObject { {"sendChatClanMessage", 
					                new JObject { {"text", text} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Claims one achievement by its int id.
		/// </summary>
		public virtual void achievementCompleteClaimed(int id)
		{
			this.Send(
				                    new JObject { {"achievementCompleteClaimed", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The friend ids are strings, unlike the numeric ids used by addFriend and removeFriend.
		/// </summary>
		public virtual void updateFriends(string[] friendIDs)
		{
			this.Send(                
				                    new JObject { {"updateFriends", 
					                new JObject { {"friendIDs", friendIDs} } 
				                } } 
			);
		}

		public virtual void getFriends()
		{
			this.Send(                
				                    new JObject { {"getFriends", 
					                new JObject () 
				                } } 
			);
		}

		/// <summary>
		/// Includes the time because it starts a fight.
		/// </summary>
		public virtual void startAttackOnFriend(int id)
		{			
			this.Send(
				                    new JObject { {"startAttackOnFriend", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// addFriend takes a long id, while removeFriend below takes an int.
		/// </summary>
		public virtual void addFriend(long id)
		{
			this.Send(                
				                    new JObject { {"addFriend", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		public virtual void removeFriend(int id)
		{
			this.Send(
				                    new JObject { {"removeFriend", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		/// <summary>
		/// The first parameter goes under "playersType" and ratingtype under "type". param1 and
		/// param2 pass through unchanged.
		/// </summary>
		public virtual void top(int type, int ratingtype, int param1, int param2)
		{
			this.Send(
				                    new JObject { {"top", 
					                new JObject { {"playersType", type}, {"type", ratingtype}, {"param1", param1}, {"param2", param2} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Fetches one fight record by its log id.
		/// </summary>
		public virtual void getFight(int logId)
		{
			this.Send(
				                    new JObject { {"getFight", 
					                new JObject { {"logId", logId} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Carries only the time.
		/// </summary>
		public virtual void freeBuilder()
		{
			this.Send(
				                    new JObject { {"freeBuilder", 
					                new JObject { {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Starts a research by id and target level. Unlike heroItemResearchStart, the key is "id"
		/// rather than "objectId".
		/// </summary>
		public virtual void researchStart(int id, int level, bool instant)
		{
			this.Send( 
				                    new JObject { {"researchStart", 
					                new JObject { {"id", id}, {"level", level}, {"instant", instant}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// actionCancel and actionFinish take the object and action types as raw ints, while
		/// clanCallForHelp casts enums itself.
		/// </summary>
		public virtual void actionCancel(int objectType, int actionType, int objectId)
		{
			this.Send( 
				                    new JObject { {"actionCancel", 
					                new JObject { {"objectType", objectType}, {"actionType", actionType}, {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		public virtual void actionFinish(int objectType, int actionType, int objectId)
		{
			this.Send(
				                    new JObject { {"actionFinish", 
					                new JObject { {"objectType", objectType}, {"actionType", actionType}, {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The message id goes under "id".
		/// </summary>
		public virtual void complaint(int messageId)
		{
			this.Send(
				                    new JObject { {"complaint", 
					                new JObject { {"id", messageId} } 
				                } } 
			);
		}

		public virtual void muteUserInChat(int userId)
		{
			this.Send(
				                    new JObject { {"muteUserInChat", 
					                new JObject { {"id", userId} } 
				                } } 
			);
		}

		/// <summary>
		/// A request message text only. No unit list is sent.
		/// </summary>
		public virtual void clanUnitsRequest(string text)
		{
			this.Send(
				                    new JObject { {"clanUnitsRequest", 
					                new JObject { {"text", text} } 
				                } } 
			);
		}			

		/// <summary>
		/// Donates a quantity of one unit type to request id, and adds the time.
		/// </summary>
		public virtual void clanUnitDonate(int id, int unitId, int quantity)
		{
			this.Send(
				                    new JObject { {"clanUnitDonate", 
					                new JObject { {"id", id}, {"unitId", unitId}, {"quantity", quantity}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Same name/item layout as changeClanName, but for the player.
		/// </summary>
		public virtual void changeName(string name, ItemLevelCount item) 
		{ 
			Send(
				                    new JObject { {"changeName", 
					                new JObject { {"name", name}, {"item", item} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Sends the icon string with the item that pays for or unlocks the change.
		/// </summary>
		public virtual void changeIcon(string icon, ItemLevelCount item)
		{ 
			Send(
				                    new JObject { {"changeIcon", 
					                new JObject { {"icon", icon}, {"item", item} } 
				                } } 
			);
		}

		/// <summary>
		/// Same layout as changeName under a different command key.
		/// </summary>
		public virtual void changeBaseName(string name, ItemLevelCount item)
		{ 
			Send(
				                    new JObject { {"changeBaseName", 
					                new JObject { {"name", name}, {"item", item} } 
				                } } 
			);
		} 

        public virtual void startScoutFight(int id = 0)
        { 
            // A zero id means no target, so the "id" key is left out entirely. For example,
            // startScoutFight() sends {"startScoutFight":{"time":t}}, while startScoutFight(5)
            // sends {"startScoutFight":{"id":5,"time":t}}. Negative ids are nonzero and are sent.
            if (id != 0)
            {
				Send(
				                    new JObject { {"startScoutFight", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
			}
			else
			{
				Send(
				                    new JObject { {"startScoutFight", 
					                new JObject { {"time", Now} } 
				                } } 
			);
			} 		  
        } 
		
		/// <summary>
		/// The isTest flag goes under the shorter key "test", next to the receipt and puid.
		/// </summary>
		public virtual void iosPurchase(string receipt, bool isTest, string puid)
		{
			Send(
				                    new JObject { {"iosPurchase", 
					                new JObject { {"receipt", receipt}, {"test", isTest}, {"puid", puid} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Sends four strings: receipt, signature, referral and puid.
		/// </summary>
		public virtual void androidPurchase(string receipt, string signature, string referral, string puid)
		{
			Send(
				                    new JObject { {"androidPurchase", 
					                new JObject { {"receipt", receipt}, {"signature", signature}, {"referral", referral}, {"puid", puid} } 
				                } } 
			);
		}
		
		/// <summary>
		/// Purchases by a single int id, with no receipt.
		/// </summary>
		public virtual void developPurchase(int id)
		{
			Send(
				                    new JObject { {"developPurchase", 
					                new JObject { {"id", id} } 
				                } } 
			);
		} 
		
		public virtual void reserveOffer(int id)
		{
			Send(
				                    new JObject { {"reserveOffer", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		/// <summary>
		/// paymentType is an int passed through unchanged.
		/// </summary>
		public virtual void getNotTrackedPurchases(int paymentType)
		{
			Send(
				                    new JObject { {"getNotTrackedPurchases", 
					                new JObject { {"paymentType", paymentType} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The list of ints goes under "objectIds", reporting which purchases have been handled.
		/// </summary>
		public virtual void purchasesTracked(List<int> objectIds)
		{
			Send(
				                    new JObject { {"purchasesTracked", 
					                new JObject { {"objectIds", objectIds} } 
				                } } 
			);
		}

		/// <summary>
		/// The invite id is a long.
		/// </summary>
		public virtual void rejectFriendInvite(long id)
		{ 
			Send(
				                    new JObject { {"rejectFriendInvite", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		public virtual void userAchievements()
		{
			Send(                
				                    new JObject { {"userAchievements", 
					                new JObject() 
				                } } 
			);
		}

		/// <summary>
		/// The user id goes under "id".
		/// </summary>
		public virtual void userProfile(int userId)
		{
			Send(
				                    new JObject { {"userProfile", 
					                new JObject { {"id", userId} } 
				                } } 
			);
		}

		/// <summary>
		/// The whole array of completed missions is sent under "missions".
		/// </summary>
		public virtual void updateSingleMissions(CompletedMission[] completedMissions)
		{
			Send(
				                    new JObject { {"updateSingleMissions", 
					                new JObject { {"missions", completedMissions} } 
				                } } 
			);
		}

		/// <summary>
		/// Carries the fight id (long), a key and a step number.
		/// </summary>
		public virtual void fightStep(long fightId, int key, int step)
		{
			Send(
				                    new JObject { {"fightStep", 
					                new JObject { {"fightId", fightId}, {"key", key}, {"step", step} } 
				                } } 
			);
		}
		
		public virtual void addAction(long fightId, Locations.Battle.FightActionRecord action)
		{
			// Flattens the action record into separate keys: actionsKey becomes "key", owner
			// becomes "ownerId", order becomes "orderId", and type is cast to int. coords is
			// passed as its own object.
			Send(
				                    new JObject { {"addAction", 
					                new JObject { {"fightId", fightId}, {"key", action.actionsKey}, {"type", (int)action.type}, {"step", action.step}, {"ownerId", action.owner}, {"orderId", action.order}, {"id", action.id}, {"level", action.level}, {"count", action.count}, {"coords", action.coords} } 
				                } } 
			);
		}

		public void sendFightHash(int logId, int hash)
		{
			// The command key is "hash", not the method name, and the hash is an int.
			Send(
				                    new JObject { {"hash", 
					                new JObject { {"logId", logId}, {"hash", hash} }
				                } } 
			);
		}

		public void sendFightHashFull(int logId, string hash)
		{
			// The command key is "hashFull", and the hash here is a string rather than an int.
			Send(
				                    new JObject { {"hashFull", 
					                new JObject { {"logId", logId}, {"hash", hash} }
				                } } 
			);
		}

		/// <summary>
		/// Only the time is sent.
		/// </summary>
		public void tutorialFinished()
		{
			Send(
				                    new JObject { {"tutorialFinished", 
					                new JObject { {"time", Now} }
				                } } 
			);
		}
		
		public void getReports()
		{
			Send(
				                    new JObject { {"getReports", 
					                new JObject() 
				                } } 
			);
		}
		
		/// <summary>
		/// Starts a revenge fight by id and adds the time.
		/// </summary>
		public void startRevengeFight(int id)
		{
			Send(
				                    new JObject { {"startRevengeFight", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
		}

		/// <summary>
		/// Boosts one building by object id, with the time.
		/// </summary>
		public void buildingBoost(int objectId)
		{
			Send(
				                    new JObject { {"buildingBoost", 
					                new JObject { {"objectId", objectId}, {"time", Now} } 
				                } } 
			);
		}

		public void getSingleMissions()
		{
			Send(
				                    new JObject { {"getSingleMissions", 
					                new JObject() 
				                } } 
			);
		}
		
		public void applyReward(int id)
		{
			
			// Applies reward id with the current time.
			Send(
				                    new JObject { {"applyReward", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
		}
		
		public void rewardsViewed()
		{
			Send(
				                    new JObject { {"rewardsViewed", 
					                new JObject() 
				                } } 
			);
		}
		
		public void bonusRemove(int id)
		{
			Send(
				                    new JObject { {"bonusRemove", 
					                new JObject { {"id", id}, {"time", Now} } 
				                } } 
			);
		}
		
		/// <summary>
		/// The notification id is a string.
		/// </summary>
		public void notificationId(string id)
		{
			Send(
				                    new JObject { {"notificationId", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		public void saveLog(string log)
		{
			// Sends a whole log string under "log".
			Send(
				                    new JObject { {"saveLog", 
					                new JObject { {"log", log} } 
				                } } 
			);
		}
		
		public void gmCommand(string command)
		{
			// The command text goes under "text".
			Send(
				                    new JObject { {"gmCommand", 
					                new JObject { {"text", command} } 
				                } } 
			);
		}
		
		public void getNews()
		{
			Send(
				                    new JObject { {"getNews", 
					                new JObject() 
				                } } 
			);
		}
		
		public void readNews(int id)
		{
			// Marks one news item read by id.
			Send(
				                    new JObject { {"readNews", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}

		public void onlineCampaignGetRewads(int id)
		{
			// The command key is spelled exactly like the method name, so the two must change
			// together.
			Send(
				                    new JObject { {"onlineCampaignGetRewads", 
					                new JObject { {"id", id} } 
				                } } 
			); 
		}

		public void onlineCampaignCompleteQuestWithoutParams(int id)
		{
			Send(
				                    new JObject { {"onlineCampaignCompleteQuestWithoutParams", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		public void exception(string type, string message)
		{
			// Sends an exception's type and message as two strings.
			Send(
				                    new JObject { {"exception", 
					                new JObject { {"type", type}, {"message", message} } 
				                } } 
			);
		}

		public void greetingViewed()
		{
			Send(
				                    new JObject { {"greetingViewed", 
					                new JObject() 
				                } } 
			);
		}
		
		public void debugAddReward(int id)
		{
			// Adds a reward by id without a time field.
			Send(
				                    new JObject { {"debugAddReward", 
					                new JObject { {"id", id} } 
				                } } 
			);
		}
		
		public void bindGooglePlusAccount(string token, bool force = false, bool probe = false)
		{
			// force and probe default to false but are always included, so the payload shape does
			// not depend on whether the caller passes them.
			Send(
				                    new JObject { {"bindGooglePlusAccount", 
					                new JObject { {"token", token}, {"force", force}, {"probe", probe} }
				                } } 
			);
		}
		
		public void bindGameCenterAccount(string playerId, string publicKeyUrl, string signature, string timestamp, string salt, bool force = false, bool probe = false)
		{
			// The four Game Center verification strings are grouped in a Prime31.JsonObject nested
			// as "token". playerId, force and probe sit beside it in the JObject.
			Send(
				                    new JObject { {"bindGameCenterAccount", 
					                new JObject { {"playerId", playerId}, {"force", force}, {"probe", probe}, {"token", new Prime31.JsonObject { {"publicKeyUrl", publicKeyUrl}, {"signature", signature}, {"timestamp", timestamp}, {"salt", salt} } } }
				                } } 
			);
		}

		public void bindFacebookAccount(string viewerId, string deviceId, string accessToken, bool force = false, bool probe = false)
		{
			// The access token is sent under "token", with force and probe always present as in
			// the other bind commands.
			Send(
				                    new JObject { {"bindFacebookAccount", 
					                new JObject { {"viewerId", viewerId}, {"deviceId", deviceId}, {"token", accessToken}, {"force", force}, {"probe", probe} }
				                } } 
			);
		}

		public void linkDevice(string linkDeviceKey)
		{ 
			// Sends the link key obtained from getLinkDeviceKey on another device.
			Send(
				                    new JObject { {"linkDevice", 
					                new JObject { {"linkDeviceKey", linkDeviceKey} }
				                } } 
			);
		}

		public void getLinkDeviceKey()
		{
			// Asks for a link key with an empty argument object.
			Send(
				                    new JObject { {"getLinkDeviceKey", 
					                new JObject () 
				                } } 
			);
		}
		
		public void userStatistics()
		{
			Send(
				                    new JObject { {"userStatistics", 
					                new JObject() 
				                } } 
			);
		}
		
		public void updateUserStatistics(bool becomeDepositor, 
			bool reachesFifthLevelCount,
			bool reachesTenthLevelCount,
			bool day1Retention,
			bool day7Retention,
			bool joinOrCreateAlliance,	
			bool tutorialComplete,
			bool facebookFirstLogin)
		{
			// All eight flags are sent together, each under the same name as its parameter.
			Send(
				                    new JObject { {"updateUserStatistics", 
					                new JObject { {"becomeDepositor", becomeDepositor}, 
						            {"reachesFifthLevelCount", reachesFifthLevelCount},
					                {"reachesTenthLevelCount", reachesTenthLevelCount},
						            {"day1Retention", day1Retention},
						            {"day7Retention", day7Retention},
					                {"joinOrCreateAlliance", joinOrCreateAlliance},
						            {"tutorialComplete", tutorialComplete},
						            {"facebookFirstLogin", facebookFirstLogin} }
				                }} 
			);
		}
		
		public void buyItem(int id, int level)
		{
			// Wraps the two ints in an IdLevel so the item goes out as one object under "item".
			IdLevel item = new IdLevel { id = id, level = level };

			Send(
				                    new JObject { {"buyItem", 
					                new JObject { {"item", item} }
				                } } 
			);
		}

		public void applyItem(int id, int level)
		{
			// Builds the same IdLevel as buyItem and adds the time.
			IdLevel item = new IdLevel { id = id, level = level };

			Send(
				                    new JObject { {"applyItem", 
					                new JObject { {"time", Now}, {"item", item} }
				                } } 
			);
		}
		
		public void openChests(int id, int level, int itemId, int itemLevel)
		{
			// Builds two IdLevels, the chest and the tool. For example, openChests(3, 1, 9, 2)
			// sends item {id 3, level 1} and tool {id 9, level 2}.
			IdLevel item = new IdLevel { id = id, level = level };
			IdLevel tool = new IdLevel { id = itemId, level = itemLevel };

			Send(
				                    new JObject { {"openChests", 
					                new JObject { {"item", item}, {"tool", tool} }
				                } } 
			);
		}
		
		public void accelerationProcess(int id, int objectType, int actionType, int itemId, int itemLevel)
		{
			// The first id goes under "id" on its own. itemId and itemLevel become the IdLevel
			// under "item".
			IdLevel item = new IdLevel { id = itemId, level = itemLevel };
	 
			Send(
				                    new JObject { {"accelerationProcess", 
					                new JObject { {"time", Now}, {"id", id}, {"objectType", objectType}, {"actionType", actionType}, {"item", item} }
				                } } 
			);
		}
		
		public void heroChangeName(ItemLevelCount item, string name, bool instant)
		{
			// Sends the ItemLevelCount, the new name and the instant flag, with the time.
			Send(
				                    new JObject { {"heroChangeName", 
					                new JObject { {"time", Now}, {"item", item}, {"name", name}, {"instant", instant} }
				                } } 
			);
		}
		
		public void heroChangeUnit(ItemLevelCount item, int unitId)
		{
			// Carries the item and the new unit id.
			Send(
				                    new JObject { {"heroChangeUnit", 
					                new JObject { {"time", Now}, {"item", item}, {"unitId", unitId} }
				                } } 
			);
		}

		public void resetSkills()
		{
			// Only the time is sent.
			Send(
				                    new JObject { {"resetSkills", 
					                new JObject { {"time", Now} }
				                } } 
			);
		}
		
		public void upgradeSkill(int id, int level)
		{
			// Upgrades a skill to the given level, with the time.
			Send(
				                    new JObject { {"upgradeSkill", 
					                new JObject { {"id", id}, {"level", level}, {"time", Now} }
				                } } 
			);
		}
		
		public void timeQuestStart(int id)
		{
			// Start and take-rewards both send the quest id and the time.
			Send(
				                    new JObject { {"timeQuestStart", 
					                new JObject { {"id", id}, {"time", Now} }
				                } } 
			);
		}

		public void timeQuestTakeRewards(int id)
		{
			Send(
				                    new JObject { {"timeQuestTakeRewards", 
					                new JObject { {"id", id}, {"time", Now} }
				                } } 
			);
		}
		
		public void getTimeQuests()
		{
			// The closing braces are laid out differently, but the message has the same two-level
			// shape, with only a time field.
			Send(
				                    new JObject { {"getTimeQuests", 
					                new JObject { {"time", Now} } }
			    } );
		}

		public void getOffers()
		{
			// An empty-argument request written on one line.
			Send( new JObject { { "getOffers", new JObject () } } );
		}
		
		public void craft(int id, ItemLevelCount[] items, bool instant)
		{
			// Sends the recipe id, the input items array, the instant flag and the time.
			Send(
				                    new JObject { {"craft", 
					                new JObject { {"id", id}, {"items", items}, {"instant", instant}, {"time", Now} } 
				                } } 
			);
		}

		public void craftCore(ItemLevelCount[] items)
		{
			// Like craft, but with no recipe id or instant flag.
			Send(
				                    new JObject { {"craftCore", 
					                new JObject { {"items", items}, {"time", Now} } 
				                } } 
			);
		}
		
		public void insertRune(int objectId, IdLevel item, int orderId)
		{
			// The rune is an IdLevel, and orderId picks its position on the object.
			Send(
				                    new JObject { {"insertRune", 
					                new JObject { {"objectId", objectId}, {"item", item}, {"orderId", orderId}, {"time", Now} } 
				                } } 
			);
		}

		public void extractRune(int objectId, IdLevel item, int orderId, IdLevel usedItem)
		{
			// This overload adds usedItem, the extra IdLevel consumed by the extraction. The
			// overload below leaves that key out.
			Send(
				                    new JObject { {"extractRune", 
					                new JObject { {"objectId", objectId}, {"item", item}, {"orderId", orderId}, {"usedItem", usedItem}, {"time", Now} } 
				                } } 
			);
		}

		public void extractRune(int objectId, IdLevel item, int orderId)
		{
			// Without a used item, the payload has only objectId, orderId, item and time.
			Send(
				                    new JObject { {"extractRune", 
					                new JObject { {"objectId", objectId}, {"orderId", orderId}, {"item", item}, {"time", Now} } 
				                } } 
			);
		}
		
		public void destroyItem(int objectId, IdLevel item)
		{
			// Destroys the IdLevel item on the given object, with the time.
			Send(
				                    new JObject { {"destroyItem", 
					                new JObject { {"objectId", objectId}, {"item", item}, {"time", Now} } 
				                } } 
			);
		}
		
		public void equipItem(int objectId, int preset, int slot)
		{
			// equipItem and unequipItem send the same three ints and differ only in the command
			// key.
			Send(
				                    new JObject { {"equipItem", 
					                new JObject { {"objectId", objectId}, {"preset", preset}, {"slot", slot}, {"time", Now} } 
				                } } 
			);
		}
		
		public void unequipItem(int objectId, int preset, int slot)
		{
			Send(
				                    new JObject { {"unequipItem", 
					                new JObject { {"objectId", objectId}, {"preset", preset}, {"slot", slot}, {"time", Now} } 
				                } } 
			);
		}
		
		public void combineItems(ItemLevelCount item)
		{
			// Combines the given item stack, with the time.
			Send(                
				                    new JObject { {"combineItems", 
					                new JObject { {"item", item}, {"time", Now} } 
				                } } 
			);
		}
		
		public void activatePreset(int preset)
		{
			// Switches to the preset index, with the time.
			Send(
				                    new JObject { {"activatePreset", 
					                new JObject { {"preset", preset}, {"time", Now} } 
				                } } 
			);
		}
		
		public void buyGoldPremium()
		{
			// Sends only the time.
			Send(                
				                    new JObject { {"buyGoldPremium", 
					                new JObject { {"time", Now} } 
				                } } 
			);
		}

		public void connectionSeriesTakeRewards()
		{
			// Sends only the time.
			Send(                
				                    new JObject { {"connectionSeriesTakeRewards",
					                new JObject { {"time", Now} } 
				                } } 
			);
		}

		public void actionFinished()
		{
			// Takes no arguments apart from the time, so the finished action is not named in the
			// message.
			Send( 
				                    new JObject { {"actionFinished", 
					                new JObject { {"time", Now} } 
				                } } 
			);
		}

		public void joinFight(long id)
		{
			// joinFight and leaveFight carry the time and a long fight id.
			Send( new JObject { { "joinFight", new JObject { { "time", Now }, { "id", id } } } } );
		}

		public void leaveFight(long id)
		{
			Send( new JObject { { "leaveFight", new JObject { { "time", Now }, { "id", id } } } } );
		}

		public void fightEnded(long fightId, int key, int step, int hash)
		{
			// Reports the end of a fight with its key, step and int hash. There is no time field.
			Send( new JObject { { "fightEnded", new JObject { { "fightId", fightId }, { "key", key }, { "step", step }, { "hash", hash } } } } );
		}

		public void fightDeadCount(int logId, int count)
		{
			// The dead count is tied to a log id, not the long fight id.
			Send( new JObject { { "fightDeadCount", new JObject { { "logId", logId }, { "count", count } } } } );
		}

		public void forceFightEnd(long fightId)
		{
			// Forces an end by fight id only.
			Send( new JObject { { "forceFightEnd", new JObject { { "fightId", fightId } } } } );
		}

		public void trackEvent(string eventName, string data)
		{
			// The event name becomes the field key rather than a value. For example,
			// trackEvent("level", "5") sends {"trackEvent":{"level":"5"}}.
			Send(new JObject { { "trackEvent", new JObject { { eventName, data } } } });
		}

		public void trackTutorialStep(int userId, int step, double time)
		{
			// The time here is supplied by the caller, not read from Now, so this command does not
			// need the injected time manager.
			Send( new JObject { { "trackTutorialStep", new JObject { { "userId", userId }, { "step", step }, { "time", time } } } } );
		}
		
		public void competitionsGet()
		{
			// An empty-argument request written on one line.
			Send( new JObject { { "competitionsGet", new JObject () } } );
		}
		
		public void openLuckyChest()
		{
			// Sends only the time.
			Send( new JObject { { "openLuckyChest", new JObject { { "time", Now } } } } );
		}
		
		public void guideTake(int id)
		{
			// Takes the guide id and the time.
			Send( new JObject { { "guideTake", new JObject { { "id", id }, { "time", Now } } } } );
		}
	}
}
