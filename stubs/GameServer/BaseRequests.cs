// Stand-in for the game's server (see Server.cs): the requests of the player's base, building, upgrading, moving.
// A building's work is an action in the location's "actions" list; its end time is kept here beside it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private readonly Dictionary<int, DateTime> _actionEnds = new Dictionary<int, DateTime>();

		private JObject BaseLocation
		{
			get { return (JObject)Player["location"]; }
		}

		private JObject Building(int objectId)
		{
			return BaseLocation["buildings"].Cast<JObject>().FirstOrDefault(b => (int)b["objectId"] == objectId);
		}

		private JObject BuildingAction(int objectId)
		{
			return BaseLocation["actions"].Cast<JObject>().FirstOrDefault(a => (string)a["objectType"] == "Building" && (int)a["objectId"] == objectId);
		}

		/// <summary>The player's count of an item (a resource, gems, a thing), read under the state's lock.</summary>
		public int ItemCount(int id)
		{
			lock (_sync)
			{
				var item = BaseLocation["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id);
				return item == null ? 0 : (int)item["count"];
			}
		}

		private void AddItem(int id, int level, int count)
		{
			var item = OwnedItem(id, level);
			if (item == null)
			{
				((JArray)BaseLocation["items"]).Add(new JObject { { "id", id }, { "level", level }, { "count", count } });
				return;
			}
			item["count"] = (int)item["count"] + count;
		}

		/// <summary>One of the speed-up item the client names, taken: its design record, or null (the error sent) when none is owned.</summary>
		private JObject TakeSpeedUp(Session session, JToken item)
		{
			int itemId = (int)item["id"], itemLevel = (int)item["level"];
			var record = DesignItem(itemId, itemLevel);
			if (record == null || ItemCount(itemId) <= 0)
			{
				session.SendError("accelerationProcess", "ENoItem");
				return null;
			}
			AddItem(itemId, itemLevel, -1);
			return record;
		}

		/// <summary>How many buildings of that id the main house's level allows (buildingsCountPerCCLevel).</summary>
		private int BuildingLimit(int buildingId)
		{
			var mainHouse = BaseLocation["buildings"].Cast<JObject>().FirstOrDefault(b => (int)b["id"] == 1);
			var level = mainHouse == null ? 1 : Math.Max(1, (int)mainHouse["level"]);
			var perLevel = Design["initialization"]["buildingsCountPerCCLevel"].Cast<JObject>().FirstOrDefault(l => (int)l["level"] == level);
			var item = perLevel == null ? null : perLevel["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == buildingId);
			return item == null ? 0 : (int)item["count"];
		}

		private void StartUpgrade(JObject building)
		{
			var objectId = (int)building["objectId"];
			var level = (int)building["level"] + 1;
			var time = ActionTime("Building", "ChangeLevel", (int)building["id"], level);
			((JArray)BaseLocation["actions"]).Add(new JObject
			{
				{ "objectType", "Building" }, { "actionType", "ChangeLevel" }, { "objectId", objectId }, { "param", level },
				{ "remainingTime", time }, { "isMain", true }, { "active", true },
			});
			_actionEnds[objectId] = DateTime.UtcNow.AddSeconds(time);
		}

		/// <summary>The running work of a building done: its level raised (or its kind changed), the action gone, the client told.</summary>
		private void FinishUpgrade(Session session, JObject action)
		{
			var objectId = (int)action["objectId"];
			var building = Building(objectId);
			action.Remove();
			_actionEnds.Remove(objectId);
			if ((string)action["actionType"] == "ChangeType")
			{
				// A change of kind: the building becomes the new kind at its first level.
				building["id"] = (int)action["param"];
				building["level"] = 1;
				session.Send("buildingChangeId", new JObject { { "objectId", objectId }, { "buildingId", building["id"] }, { "level", 1 } });
				return;
			}
			building["level"] = (int)action["param"];
			session.Send("buildingUpgradeFinish", new JObject { { "objectId", objectId } });
		}

		/// <summary>The seconds a building's running work still takes.</summary>
		public int RemainingTime(int objectId)
		{
			DateTime end;
			return _actionEnds.TryGetValue(objectId, out end) ? Math.Max(0, (int)Math.Ceiling((end - DateTime.UtcNow).TotalSeconds)) : 0;
		}

		[Request("buildingBuild")]
		private void BuildingBuild(Session session, JToken args)
		{
			var buildingId = (int)args["buildingId"];
			var objectId = (int)args["objectId"];
			var count = BaseLocation["buildings"].Count(b => (int)b["id"] == buildingId);
			if (count >= BuildingLimit(buildingId))
			{
				session.SendError("buildingBuild", "EBuildingsLimit");
				return;
			}
			if (Building(objectId) != null || !Spend(DesignRecord("requirements", "Building", "ChangeLevel", buildingId, 1), 1))
			{
				session.SendError("buildingBuild", Building(objectId) != null ? "EObjectExists" : "ENotEnoughResources");
				return;
			}

			var building = new JObject
			{
				{ "objectId", objectId }, { "id", buildingId }, { "level", 0 }, { "coords", args["coords"] }, { "remainingHp", 0 }, { "remainingShots", 0 },
			};
			((JArray)BaseLocation["buildings"]).Add(building);
			StartUpgrade(building);
			session.Send("buildingBuild", new JObject { { "objectId", objectId }, { "buildingId", buildingId }, { "coords", args["coords"] }, { "ownerId", PlayerId } });
		}

		// GameObjectType.Building and GameActionType.ChangeLevel / ChangeType as the client sends them (src/Pirates/Types).
		private const int BuildingType = 1;
		private const int ChangeLevelAction = 1;
		private const int ChangeTypeAction = 3;

		[Request("buildingsUpgrade")]
		private void BuildingsUpgrade(Session session, JToken args)
		{
			var objectIds = args["objectIds"].Select(id => (int)id).ToArray();
			foreach (var objectId in objectIds)
			{
				// An instant upgrade costs its instant requirement (the gems the upgrade window shows), not the resources.
				var building = Building(objectId);
				if (building == null || BuildingAction(objectId) != null
					|| !Spend(DesignRecord("requirements", "Building", "ChangeLevel", (int)building["id"], (int)building["level"] + 1, (bool)args["instant"]), 1))
				{
					session.SendError("buildingsUpgrade", building == null ? "ENoBuilding" : "ENotEnoughResources");
					return;
				}
				StartUpgrade(building);
				if ((bool)args["instant"])
				{
					FinishUpgrade(session, BuildingAction(objectId));
				}
			}
			session.Send("buildingsUpgrade", new JObject { { "objectIds", new JArray(objectIds) }, { "instant", args["instant"] } });
		}

		/// <summary>
		/// A building changed into another kind of its family (the same baseId): the resources of the new kind's
		/// ChangeType requirement taken, the work started for the time of the current kind and level (done at once when instant).
		/// </summary>
		[Request("buildingChangeType")]
		private void BuildingChangeType(Session session, JToken args)
		{
			var objectId = (int)args["objectId"];
			var toBuildingId = (int)args["toBuildingId"];
			var building = Building(objectId);
			if (building == null || BuildingAction(objectId) != null || !Spend(DesignRecord("requirements", "Building", "ChangeType", toBuildingId, 1), 1))
			{
				session.SendError("buildingChangeType", building == null ? "ENoBuilding" : BuildingAction(objectId) != null ? "EBusy" : "ENotEnoughResources");
				return;
			}
			var time = ActionTime("Building", "ChangeType", (int)building["id"], (int)building["level"]);
			var action = new JObject
			{
				{ "objectType", "Building" }, { "actionType", "ChangeType" }, { "objectId", objectId }, { "param", toBuildingId },
				{ "remainingTime", time }, { "isMain", true }, { "active", true },
			};
			((JArray)BaseLocation["actions"]).Add(action);
			_actionEnds[objectId] = DateTime.UtcNow.AddSeconds(time);
			if ((bool)args["instant"])
			{
				FinishUpgrade(session, action);
			}
		}

		/// <summary>Finishing a building's work for nothing, which the client offers in the action's last free minutes.</summary>
		[Request("actionFinish")]
		private void ActionFinish(Session session, JToken args)
		{
			if ((int)args["objectType"] != BuildingType)
			{
				return;
			}
			var action = BuildingAction((int)args["objectId"]);
			var freeTime = Designation("action_finish_free_time");
			if (action == null || RemainingTime((int)args["objectId"]) > freeTime)
			{
				session.SendError("buildingFinish", action == null ? "ENoAction" : "ENotFreeYet");
				return;
			}
			FinishUpgrade(session, action);
		}

		/// <summary>The client's word that one of its timers ran out: the buildings whose time has come are done.</summary>
		[Request("actionFinished")]
		private void BuildingActionFinished(Session session, JToken args)
		{
			var due = BaseLocation["actions"].Cast<JObject>().Where(a => (string)a["objectType"] == "Building" && RemainingTime((int)a["objectId"]) <= 2).ToList();
			foreach (var action in due)
			{
				FinishUpgrade(session, action);
			}
		}

		/// <summary>A building's work cancelled: its resources back, a building not yet built gone.</summary>
		[Request("actionCancel")]
		private void ActionCancel(Session session, JToken args)
		{
			var objectId = (int)args["objectId"];
			var action = (int)args["objectType"] == BuildingType ? BuildingAction(objectId) : null;
			if (action == null)
			{
				return;
			}
			var building = Building(objectId);
			var changeType = (string)action["actionType"] == "ChangeType";
			var requirement = changeType ? DesignRecord("requirements", "Building", "ChangeType", (int)action["param"], 1)
				: DesignRecord("requirements", "Building", "ChangeLevel", (int)building["id"], (int)action["param"]);
			Spend(requirement, -1);
			action.Remove();
			_actionEnds.Remove(objectId);
			if ((int)building["level"] == 0)
			{
				building.Remove();
			}
			if (!changeType)
			{
				// The upgrade's cancel as the client hears it; a change of kind the client has already undone itself.
				session.Send("buildingCancel", new JObject { { "objectId", objectId } });
			}
			// The resources given back, as the client adds them to its items (it gives none back itself).
			SendRefund(session, requirement);
		}

		/// <summary>A requirement's resources given back, told as the client's addItems reads them.</summary>
		private void SendRefund(Session session, JObject requirement)
		{
			if (requirement == null)
			{
				return;
			}
			var items = requirement["items"].Where(i => (string)i["type"] == "Resource" || (string)i["type"] == "Item")
				.Select(i => new JObject { { "id", i["id"] }, { "level", 1 }, { "count", i["value"] } });
			session.Send("addItems", new JObject { { "items", new JArray(items) } });
		}

		/// <summary>A speed-up item used on a building's work: one item taken, the work shortened by its param seconds.</summary>
		[Request("accelerationProcess")]
		private void AccelerationProcess(Session session, JToken args)
		{
			var objectId = (int)args["id"];
			if ((int)args["objectType"] != BuildingType || BuildingAction(objectId) == null)
			{
				return;
			}
			var record = TakeSpeedUp(session, args["item"]);
			if (record == null)
			{
				return;
			}
			_actionEnds[objectId] = _actionEnds[objectId].AddSeconds(-(int)record["param"]);
			if (RemainingTime(objectId) == 0)
			{
				FinishUpgrade(session, BuildingAction(objectId));
			}
		}

		/// <summary>Buildings moved on the island: their new coordinates kept, the list handed back.</summary>
		[Request("buildingsMove")]
		private void BuildingsMove(Session session, JToken args)
		{
			foreach (var move in args["list"])
			{
				var building = Building((int)move["objectId"]);
				if (building == null)
				{
					session.SendError("buildingsMove", "ENoBuilding");
					return;
				}
				building["coords"] = move["coords"].DeepClone();
			}
			session.Send("buildingsMove", new JObject { { "list", args["list"] } });
		}

		/// <summary>An obstacle cleared (an instant downgrade to nothing, which the client has already done): it goes.</summary>
		[Request("buildingDowngrade")]
		private void BuildingDowngrade(Session session, JToken args)
		{
			var building = Building((int)args["objectId"]);
			if (building == null)
			{
				session.SendError("buildingDowngrade", "ENoBuilding");
				return;
			}
			building["level"] = (int)building["level"] - 1;
			if ((int)building["level"] <= 0)
			{
				building.Remove();
			}
		}

		/// <summary>An item bought for the gems its Item/Buy requirement names.</summary>
		[Request("buyItem")]
		private void BuyItem(Session session, JToken args)
		{
			var item = args["item"];
			var price = DesignRecord("requirements", "Item", "Buy", (int)item["id"], (int)item["level"]);
			if (DesignItem((int)item["id"], (int)item["level"]) == null || price == null || !Spend(price, 1))
			{
				session.SendError("buyItem", price == null ? "ENotForSale" : "ENotEnoughGems");
				return;
			}
			AddItem((int)item["id"], (int)item["level"], 1);
		}

		/// <summary>A chest opened: one taken, what its design record holds given, the client told what came out (which it adds).</summary>
		[Request("openChests")]
		private void OpenChests(Session session, JToken args)
		{
			var chest = args["item"];
			var record = DesignItem((int)chest["id"], (int)chest["level"]);
			if (record == null || ItemCount((int)chest["id"]) <= 0)
			{
				session.SendError("openChests", "ENoItem");
				return;
			}
			AddItem((int)chest["id"], (int)chest["level"], -1);
			var items = new JArray(record["items"].Select(i => i.DeepClone()));
			foreach (var item in items)
			{
				AddItem((int)item["id"], (int)item["level"], (int)item["count"]);
			}
			session.Send("openRandomChests", new JObject { { "chests", new JObject { { "id", chest["id"] }, { "level", chest["level"] }, { "count", 1 } } }, { "items", items } });
		}

		/// <summary>The saved base layouts (the player's "layouts", none unless a test sets them), asked once a session.</summary>
		[Request("layoutsGet")]
		private void LayoutsGet(Session session, JToken args)
		{
			session.Send("layouts", new JObject { { "layouts", Player["layouts"] ?? new JArray() } });
		}
	}
}
