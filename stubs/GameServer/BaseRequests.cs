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

		private JObject Requirement(string actor, string action, int id, int level)
		{
			return Design["initialization"]["requirements"].Cast<JObject>()
				.FirstOrDefault(r => (string)r["actor"] == actor && (string)r["action"] == action && (int)r["id"] == id && (int)r["level"] == level);
		}

		private int BuildTime(string actor, string action, int id, int level)
		{
			var record = Design["initialization"]["timeForActions"].Cast<JObject>()
				.FirstOrDefault(r => (string)r["actor"] == actor && (string)r["action"] == action && (int)r["id"] == id && (int)r["level"] == level);
			return record == null ? 0 : (int)record["time"];
		}

		/// <summary>The player's count of an item (a resource, gems, a thing).</summary>
		public int ItemCount(int id)
		{
			var item = BaseLocation["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id);
			return item == null ? 0 : (int)item["count"];
		}

		private void AddItem(int id, int level, int count)
		{
			var item = BaseLocation["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id && (int)i["level"] == level);
			if (item == null)
			{
				((JArray)BaseLocation["items"]).Add(new JObject { { "id", id }, { "level", level }, { "count", count } });
				return;
			}
			item["count"] = (int)item["count"] + count;
		}

		/// <summary>The resources a requirement names, taken; false (and nothing taken) when one is short.</summary>
		private bool TakeResources(JObject requirement, int sign = 1)
		{
			var resources = requirement == null ? new JObject[0] : requirement["items"].Cast<JObject>().Where(i => (string)i["type"] == "Resource").ToArray();
			if (sign > 0 && resources.Any(i => ItemCount((int)i["id"]) < (int)i["value"]))
			{
				return false;
			}
			foreach (var resource in resources)
			{
				AddItem((int)resource["id"], 1, -sign * (int)resource["value"]);
			}
			return true;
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
			var time = BuildTime("Building", "ChangeLevel", (int)building["id"], level);
			((JArray)BaseLocation["actions"]).Add(new JObject
			{
				{ "objectType", "Building" }, { "actionType", "ChangeLevel" }, { "objectId", objectId }, { "param", level },
				{ "remainingTime", time }, { "isMain", true }, { "active", true },
			});
			_actionEnds[objectId] = DateTime.UtcNow.AddSeconds(time);
		}

		/// <summary>The running work of a building done: its level raised, the action gone, the client told.</summary>
		private void FinishUpgrade(Session session, JObject action)
		{
			var objectId = (int)action["objectId"];
			var building = Building(objectId);
			building["level"] = (int)action["param"];
			action.Remove();
			_actionEnds.Remove(objectId);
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
			if (Building(objectId) != null || !TakeResources(Requirement("Building", "ChangeLevel", buildingId, 1)))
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
	}
}
