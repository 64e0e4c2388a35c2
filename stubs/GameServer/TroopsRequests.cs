// Stand-in for the game's server (see Server.cs): the requests of troops, the infirmary, garrisons and research.
// The player's units live in location.units (owned: available = at home, inPool = at home and not in a garrison,
// training, treating, wounded, killed, totalAlive = training + available + treating; garrisons), its research
// levels in location.cards. Each request spends what the design's requirement names from location.items, starts
// the process with the design's time (a speed-up item used on it shortens it), and answers the state the client's
// listeners read ("units", "location");
// a request that the state refuses gets the error reply, which the client answers by reloading its location.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A timed process of the player's: what it is, and when it ends.</summary>
		private class TroopsProcess
		{
			public string Kind;
			public JObject Item;
			public DateTime End;
			public System.Threading.Timer Timer;
		}

		// GameObjectType and GameActionType (src/Pirates/Types) as the client sends them.
		private const int UnitType = 2;
		private const int CardType = 4;
		private const int ProduceAction = 5;
		private const int RecoverAction = 7;

		private readonly List<TroopsProcess> _troopsProcesses = new List<TroopsProcess>();

		// Units a training or treatment has ended since the client last heard of them.
		private bool _unitsEnded;

		private JObject Units
		{
			get { return (JObject)Player["location"]["units"]; }
		}

		private JArray Owned(string key)
		{
			return (JArray)Units["owned"][key];
		}

		/// <summary>Adds delta units of id and level to a list of {id, level, count}; an entry at 0 goes.</summary>
		private static void AddUnits(JArray list, JToken item, int delta)
		{
			var entry = list.FirstOrDefault(u => (int)u["id"] == (int)item["id"] && (int)u["level"] == (int)item["level"]);
			if (entry == null)
			{
				entry = new JObject { { "id", item["id"] }, { "level", item["level"] }, { "count", 0 } };
				list.Add(entry);
			}
			entry["count"] = (int)entry["count"] + delta;
			if ((int)entry["count"] <= 0)
			{
				entry.Remove();
			}
		}

		private static int CountOf(JArray list, JToken item)
		{
			var entry = list.FirstOrDefault(u => (int)u["id"] == (int)item["id"] && (int)u["level"] == (int)item["level"]);
			return entry == null ? 0 : (int)entry["count"];
		}

		private JObject DesignRecord(string table, string actor, string action, int id, int level, bool instant = false)
		{
			return ((JArray)Design["initialization"][table]).OfType<JObject>().FirstOrDefault(r => (string)r["actor"] == actor
				&& (string)r["action"] == action && (int)r["id"] == id && (int)r["level"] == level && ((bool?)r["instant"] ?? false) == instant);
		}

		/// <summary>Seconds the design gives the action for one of id and level.</summary>
		private int ActionTime(string actor, string action, int id, int level)
		{
			var record = DesignRecord("timeForActions", actor, action, id, level);
			return record == null ? 0 : (int)record["time"];
		}

		/// <summary>
		/// Takes count times the resources (gems too) and items of the requirement from location.items; false, taking
		/// nothing, when one is short; a negative count gives them back. The other kinds of requirement (buildings,
		/// research) the client checks itself.
		/// </summary>
		private bool Spend(JObject requirement, int count)
		{
			if (requirement == null)
			{
				return true;
			}
			var items = (JArray)Player["location"]["items"];
			var costs = requirement["items"].Where(i => (string)i["type"] == "Resource" || (string)i["type"] == "Item")
				.GroupBy(i => (int)i["id"]).Select(g => new { id = g.Key, value = g.Sum(i => (int)i["value"]) * count }).ToList();
			foreach (var cost in costs)
			{
				var owned = items.FirstOrDefault(i => (int)i["id"] == cost.id);
				if (owned == null || (int)owned["count"] < cost.value)
				{
					return false;
				}
			}
			foreach (var cost in costs)
			{
				var owned = items.First(i => (int)i["id"] == cost.id);
				owned["count"] = (int)owned["count"] - cost.value;
			}
			return true;
		}

		/// <summary>A process that ends by itself when its time is up, whether or not the client says so.</summary>
		private void StartProcess(string kind, JObject item, int seconds)
		{
			var process = new TroopsProcess { Kind = kind, Item = item, End = DateTime.UtcNow.AddSeconds(seconds) };
			process.Timer = new System.Threading.Timer(_ =>
			{
				lock (_sync)
				{
					FinishDue(DateTime.UtcNow);
				}
			}, null, seconds * 1000 + 10, System.Threading.Timeout.Infinite);
			_troopsProcesses.Add(process);
		}

		private void FinishDue(DateTime now)
		{
			foreach (var process in _troopsProcesses.Where(p => p.End <= now).ToList())
			{
				EndProcess(process);
			}
		}

		private void EndProcess(TroopsProcess process)
		{
			_troopsProcesses.Remove(process);
			process.Timer.Dispose();
			FinishProcess(process);
		}

		private TroopsProcess Process(string kind, int id)
		{
			return _troopsProcesses.FirstOrDefault(p => p.Kind == kind && (int)p.Item["id"] == id);
		}

		private void SendUnits(Session session)
		{
			session.Send("units", Units);
		}

		[Request("unitsTrain")]
		private void UnitsTrain(Session session, JToken args)
		{
			var item = (JObject)args["item"];
			var instant = (bool)args["instant"];
			if (!instant && Owned("training").Count > 0)
			{
				session.SendError("unitsTrain", "a training is under way");
				return;
			}
			if (!Spend(DesignRecord("requirements", "Unit", "Produce", (int)item["id"], (int)item["level"], instant), (int)item["count"]))
			{
				session.SendError("unitsTrain", "not enough resources");
				return;
			}

			AddUnits(Owned("totalAlive"), item, (int)item["count"]);
			if (instant)
			{
				AddUnits(Owned("available"), item, (int)item["count"]);
				AddUnits(Owned("inPool"), item, (int)item["count"]);
			}
			else
			{
				AddUnits(Owned("training"), item, (int)item["count"]);
				StartProcess("training", item, ActionTime("Unit", "Produce", (int)item["id"], (int)item["level"]) * (int)item["count"]);
			}
			SendUnits(session);
		}

		[Request("unitsTreat")]
		private void UnitsTreat(Session session, JToken args)
		{
			var items = args["items"].OfType<JObject>().ToList();
			var instant = (bool)args["instant"];
			if (items.Any(i => CountOf(Owned("wounded"), i) < (int)i["count"]) || !instant && Owned("treating").Count > 0)
			{
				session.SendError("unitsTreat", "no such wounded units, or a treatment is under way");
				return;
			}
			if (!SpendAll(items, "Recover", instant))
			{
				session.SendError("unitsTreat", "not enough resources");
				return;
			}

			var seconds = 0;
			foreach (var item in items)
			{
				AddUnits(Owned("wounded"), item, -(int)item["count"]);
				AddUnits(Owned("totalAlive"), item, (int)item["count"]);
				if (instant)
				{
					AddUnits(Owned("available"), item, (int)item["count"]);
					AddUnits(Owned("inPool"), item, (int)item["count"]);
				}
				else
				{
					AddUnits(Owned("treating"), item, (int)item["count"]);
					seconds += ActionTime("Unit", "Recover", (int)item["id"], (int)item["level"]) * (int)item["count"];
				}
			}
			if (!instant)
			{
				foreach (var item in items)
				{
					StartProcess("treating", item, seconds);
				}
			}
			SendUnits(session);
		}

		/// <summary>Killed units back to life, paid with what the design's Revive requirement names.</summary>
		[Request("unitsRevive")]
		private void UnitsRevive(Session session, JToken args)
		{
			var items = args["items"].OfType<JObject>().ToList();
			if (items.Any(i => CountOf(Owned("killed"), i) < (int)i["count"]) || !SpendAll(items, "Revive", false))
			{
				session.SendError("unitsRevive", "no such killed units, or not enough to pay");
				return;
			}
			foreach (var item in items)
			{
				AddUnits(Owned("killed"), item, -(int)item["count"]);
				AddUnits(Owned("available"), item, (int)item["count"]);
				AddUnits(Owned("inPool"), item, (int)item["count"]);
				AddUnits(Owned("totalAlive"), item, (int)item["count"]);
			}
			SendUnits(session);
		}

		[Request("unitsRemoveWounded")]
		private void UnitsRemoveWounded(Session session, JToken args)
		{
			foreach (var item in args["items"])
			{
				AddUnits(Owned("wounded"), item, -Math.Min((int)item["count"], CountOf(Owned("wounded"), item)));
			}
			SendUnits(session);
		}

		private JArray Garrisons
		{
			get { return (JArray)Units["garrisons"]; }
		}

		/// <summary>The garrison's squad in that slot of the building: {buildingId, orderId (the slot), unitId, level, count}.</summary>
		private JObject Squad(int objectId, int slot)
		{
			return Garrisons.OfType<JObject>().FirstOrDefault(g => (int)g["buildingId"] == objectId && (int)g["orderId"] == slot);
		}

		/// <summary>Puts units of the pool into a slot of a building's garrison (a new squad past the last).</summary>
		private void Garrison(int objectId, int slot, JToken item)
		{
			AddUnits(Owned("inPool"), item, -(int)item["count"]);
			var squad = Squad(objectId, slot);
			if (squad == null)
			{
				Garrisons.Add(new JObject
				{
					{ "buildingId", objectId }, { "orderId", Garrisons.Count(g => (int)g["buildingId"] == objectId) },
					{ "unitId", item["id"] }, { "level", item["level"] }, { "count", item["count"] },
				});
				return;
			}
			squad["count"] = (int)squad["count"] + (int)item["count"];
		}

		/// <summary>Sends count units of a squad back to the pool; an emptied squad goes and the later slots move up.</summary>
		private void Ungarrison(JObject squad, int count)
		{
			AddUnits(Owned("inPool"), new JObject { { "id", squad["unitId"] }, { "level", squad["level"] } }, count);
			squad["count"] = (int)squad["count"] - count;
			if ((int)squad["count"] > 0)
			{
				return;
			}
			squad.Remove();
			foreach (var later in Garrisons.Where(g => (int)g["buildingId"] == (int)squad["buildingId"] && (int)g["orderId"] > (int)squad["orderId"]))
			{
				later["orderId"] = (int)later["orderId"] - 1;
			}
		}

		/// <summary>Units between the pool (building 0) and a slot of a building's garrison.</summary>
		[Request("unitsMove")]
		private void UnitsMove(Session session, JToken args)
		{
			var from = args["from"];
			var to = args["to"];
			var item = args["item"];
			var squad = (int)from["buildingId"] == 0 ? null : Squad((int)from["buildingId"], (int)from["slotId"]);
			if ((int)from["buildingId"] == 0 ? CountOf(Owned("inPool"), item) < (int)item["count"] : squad == null || (int)squad["count"] < (int)item["count"])
			{
				session.SendError("unitsMove", "no such units to move");
				return;
			}
			if (squad != null)
			{
				Ungarrison(squad, (int)item["count"]);
			}
			if ((int)to["buildingId"] != 0)
			{
				Garrison((int)to["buildingId"], (int)to["slotId"], item);
			}
			SendUnits(session);
		}

		/// <summary>Another kind of units in a slot: the squad there goes back to the pool.</summary>
		[Request("unitsSwap")]
		private void UnitsSwap(Session session, JToken args)
		{
			var item = args["item"];
			var squad = Squad((int)args["buildingId"], (int)args["slotId"]);
			if (squad == null || CountOf(Owned("inPool"), item) + ((int)squad["unitId"] == (int)item["id"] ? (int)squad["count"] : 0) < (int)item["count"])
			{
				session.SendError("unitsSwap", "no such slot or units");
				return;
			}
			AddUnits(Owned("inPool"), new JObject { { "id", squad["unitId"] }, { "level", squad["level"] } }, (int)squad["count"]);
			AddUnits(Owned("inPool"), item, -(int)item["count"]);
			squad["unitId"] = item["id"];
			squad["level"] = item["level"];
			squad["count"] = item["count"];
			SendUnits(session);
		}

		[Request("unitsDismissGarrison")]
		private void UnitsDismissGarrison(Session session, JToken args)
		{
			foreach (var squad in Garrisons.OfType<JObject>().Where(g => (int)g["buildingId"] == (int)args["buildingId"]).ToList())
			{
				AddUnits(Owned("inPool"), new JObject { { "id", squad["unitId"] }, { "level", squad["level"] } }, (int)squad["count"]);
				squad.Remove();
			}
			SendUnits(session);
		}

		/// <summary>Spends the requirement of the action for each of the units; all or nothing.</summary>
		private bool SpendAll(List<JObject> items, string action, bool instant)
		{
			var requirement = new JObject { { "items", new JArray() } };
			foreach (var item in items)
			{
				var record = DesignRecord("requirements", "Unit", action, (int)item["id"], (int)item["level"], instant);
				if (record == null)
				{
					continue;
				}
				foreach (var cost in record["items"])
				{
					((JArray)requirement["items"]).Add(new JObject { { "type", cost["type"] }, { "id", cost["id"] }, { "value", (int)cost["value"] * (int)item["count"] } });
				}
			}
			return Spend(requirement, 1);
		}

		private JArray Cards
		{
			get { return (JArray)Player["location"]["cards"]; }
		}

		/// <summary>The next level of a research card; the action in location.actions while it runs (the client times it).</summary>
		[Request("researchStart")]
		private void ResearchStart(Session session, JToken args)
		{
			var id = (int)args["id"];
			var level = (int)args["level"];
			var instant = (bool)args["instant"];
			var card = Cards.FirstOrDefault(c => (int)c["id"] == id);
			var current = card == null ? 0 : (int)card["level"];
			if (level != current + 1 || _troopsProcesses.Any(p => p.Kind == "research")
				|| !Spend(DesignRecord("requirements", "Card", "ChangeLevel", id, level, instant), 1))
			{
				session.SendError("researchStart", "research refused");
				return;
			}

			var item = new JObject { { "id", id }, { "level", level }, { "count", 1 } };
			if (instant)
			{
				FinishProcess(new TroopsProcess { Kind = "research", Item = item });
				return;
			}
			var seconds = ActionTime("Card", "ChangeLevel", id, level);
			((JArray)Player["location"]["actions"]).Add(new JObject
			{
				{ "objectType", "Card" }, { "actionType", "ChangeLevel" }, { "objectId", id }, { "param", level },
				{ "remainingTime", seconds }, { "isMain", true }, { "active", true },
			});
			StartProcess("research", item, seconds);
		}

		/// <summary>A research finished for nothing in its last free minutes (the client checks the time and finishes it itself).</summary>
		[Request("actionFinish")]
		private void ResearchFinish(Session session, JToken args)
		{
			var process = (int)args["objectType"] == CardType ? Process("research", (int)args["objectId"]) : null;
			if (process != null)
			{
				EndProcess(process);
			}
		}

		/// <summary>A training, treatment or research called off: what it took is given back.</summary>
		[Request("actionCancel")]
		private void TroopsActionCancel(Session session, JToken args)
		{
			var processes = Processes((int)args["objectType"], (int)args["actionType"], (int)args["objectId"]);
			foreach (var process in processes)
			{
				_troopsProcesses.Remove(process);
				process.Timer.Dispose();
				var item = process.Item;
				var count = (int)item["count"];
				switch (process.Kind)
				{
					case "research":
						Spend(DesignRecord("requirements", "Card", "ChangeLevel", (int)item["id"], (int)item["level"]), -1);
						Player["location"]["actions"].First(a => (string)a["objectType"] == "Card" && (int)a["objectId"] == (int)item["id"]).Remove();
						break;
					case "training":
						Spend(DesignRecord("requirements", "Unit", "Produce", (int)item["id"], (int)item["level"]), -count);
						AddUnits(Owned("training"), item, -count);
						AddUnits(Owned("totalAlive"), item, -count);
						break;
					case "treating":
						Spend(DesignRecord("requirements", "Unit", "Recover", (int)item["id"], (int)item["level"]), -count);
						AddUnits(Owned("treating"), item, -count);
						AddUnits(Owned("totalAlive"), item, -count);
						AddUnits(Owned("wounded"), item, count);
						break;
				}
			}
			if (processes.Any(p => p.Kind != "research"))
			{
				SendUnits(session);
			}
		}

		/// <summary>The running processes that a request names by object and action type (a research by its card's id).</summary>
		private List<TroopsProcess> Processes(int objectType, int actionType, int id)
		{
			var kind = objectType == CardType ? "research" : objectType != UnitType ? null : actionType == ProduceAction ? "training" : actionType == RecoverAction ? "treating" : null;
			return _troopsProcesses.Where(p => p.Kind == kind && (kind != "research" || (int)p.Item["id"] == id)).ToList();
		}

		/// <summary>A speed-up item used on a training, treatment or research: one item taken, the work shortened by its param seconds.</summary>
		[Request("accelerationProcess")]
		private void TroopsAccelerationProcess(Session session, JToken args)
		{
			var processes = Processes((int)args["objectType"], (int)args["actionType"], (int)args["id"]);
			if (processes.Count == 0)
			{
				return;
			}
			var record = TakeSpeedUp(session, args["item"]);
			if (record == null)
			{
				return;
			}
			foreach (var process in processes)
			{
				process.End = process.End.AddSeconds(-(int)record["param"]);
				process.Timer.Change((long)Math.Max(0, (process.End - DateTime.UtcNow).TotalMilliseconds) + 10, System.Threading.Timeout.Infinite);
			}
		}

		/// <summary>The client's word that one of its timers ran out: every process whose time has come ends.</summary>
		[Request("actionFinished")]
		private void ActionFinished(Session session, JToken args)
		{
			// The client's clock runs a little apart from this one.
			FinishDue(DateTime.UtcNow.AddSeconds(2));
			// Only units that a training or treatment ended are told; another area's timer gets no word from here.
			if (_unitsEnded)
			{
				_unitsEnded = false;
				SendUnits(session);
			}
		}

		private void FinishProcess(TroopsProcess process)
		{
			var count = (int)process.Item["count"];
			_unitsEnded |= process.Kind != "research";
			switch (process.Kind)
			{
				case "training":
					AddUnits(Owned("training"), process.Item, -count);
					AddUnits(Owned("available"), process.Item, count);
					AddUnits(Owned("inPool"), process.Item, count);
					break;
				case "research":
					var card = Cards.FirstOrDefault(c => (int)c["id"] == (int)process.Item["id"]);
					if (card == null)
					{
						Cards.Add(card = new JObject { { "id", process.Item["id"] }, { "level", 0 } });
					}
					card["level"] = process.Item["level"];
					var action = Player["location"]["actions"].FirstOrDefault(a => (string)a["objectType"] == "Card" && (int)a["objectId"] == (int)process.Item["id"]);
					if (action != null)
					{
						action.Remove();
					}
					break;
				case "treating":
					AddUnits(Owned("treating"), process.Item, -count);
					AddUnits(Owned("available"), process.Item, count);
					AddUnits(Owned("inPool"), process.Item, count);
					break;
			}
		}
	}
}
