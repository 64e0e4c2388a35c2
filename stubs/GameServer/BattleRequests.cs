// Stand-in for the game's server (see Server.cs): fights. A fight starts with a push (StartFight, as a march that
// reaches a base would have the server do), the client joins it and gets the fight's record (fightInfo) built from
// the two sides' state, sends its landings, steps and end, and the fight's result is applied to the player's state.
// The simulation itself is the client's (Locations/Battle): the server runs none, it only keeps what the client sends.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Locations.Battle.TFightType, FightPlayType, TUserActionType, TItemBelongsToType.
		private const int FightSingleAttack = 0;
		private const int PlayRealTime = 0;
		private const int PlayReplay = 1;
		private const int PlayTest = 2;
		private const int ActionUnitLanding = 1;
		private const int BelongsToPool = 0;
		// Pirates.Types.ReportType, ReportStateType.
		private const int ReportAttack = 1;
		private const int ReportDefense = 2;
		private const int ReportSuccessful = 0;
		private const int ReportUnsuccessful = 1;

		/// <summary>One fight the server holds: its record as the client reads it, and who is in it.</summary>
		private class Fight
		{
			public JObject Info;
			public int AttackerId;
			public int DefenderId;
			public int MarchId;
			public bool Ended;
			public DateTime Started = DateTime.UtcNow;
		}

		private readonly Dictionary<long, Fight> _fights = new Dictionary<long, Fight>();
		private readonly Dictionary<int, Fight> _fightLogs = new Dictionary<int, Fight>();
		private long _lastFightId;

		/// <summary>The fight hashes the client sent for a fight it played to the end (hashFull), by log id.</summary>
		public readonly Dictionary<int, string> FightHashes = new Dictionary<int, string>();

		/// <summary>
		/// Starts a fight between the player and another player (player.json "enemies") and pushes it to the client
		/// (fightStarted): the player attacks when attack is true, else the enemy attacks the player's base, with the
		/// units of its record. Returns the fight's id.
		/// </summary>
		public long StartFight(int enemyId, bool attack, int marchId = 0)
		{
			lock (_sync)
			{
				var fight = NewFight(attack ? PlayerId : enemyId, attack ? enemyId : PlayerId, PlayRealTime);
				fight.MarchId = marchId;
				if (!attack)
				{
					// The other player is not here to land its troops: they land at once, on the shore before the base.
					var actions = (JArray)fight.Info["actions"];
					foreach (var unit in HomeUnits(enemyId))
					{
						actions.Add(new JObject
						{
							{ "type", ActionUnitLanding }, { "actionsKey", fight.Info["key"] }, { "step", 5 }, { "id", unit["id"] },
							{ "level", unit["level"] }, { "count", unit["count"] }, { "owner", enemyId }, { "order", actions.Count },
							{ "coords", new JObject { { "x", 24 * 8 }, { "y", 2 * 8 } } }, { "ignore", false },
						});
					}
				}
				Push("fightStarted", ActiveFight(fight));
				if (!attack)
				{
					Push("baseUnderAttack", new JObject { { "isUnderAttack", true } });
				}
				return (long)fight.Info["id"];
			}
		}

		/// <summary>
		/// The line `attack` typed to the server: the first other player of player.json's enemies sends all its troops at
		/// the player's base (EnemyAttack), as another player would; the fight starts when they arrive. False when there
		/// is no such player on the map.
		/// </summary>
		public bool Attack()
		{
			lock (_sync)
			{
				var enemy = Player["enemies"] == null ? null : Player["enemies"].FirstOrDefault(e => Map["users"].Any(u => (int)u["id"] == (int)e["player"]["id"]));
				if (enemy == null)
				{
					return false;
				}
				EnemyAttack((int)enemy["player"]["id"], (JArray)enemy["units"].DeepClone());
				return true;
			}
		}

		/// <summary>
		/// Pushes a fight the client is to play to its end at once (playType Test) and answer with its hash (hashFull):
		/// the player attacks the enemy and lands the units of the actions given.
		/// </summary>
		public int TestFight(int enemyId, JArray actions)
		{
			lock (_sync)
			{
				var fight = NewFight(PlayerId, enemyId, PlayTest);
				fight.Info["actions"] = actions;
				Push("fightInfo", fight.Info);
				return (int)fight.Info["logId"];
			}
		}

		private JObject Enemy(int id)
		{
			var enemy = ((JArray)Player["enemies"]).FirstOrDefault(e => (int)e["player"]["id"] == id);
			if (enemy == null)
			{
				throw new ArgumentException("no enemy " + id + " in player.json");
			}
			return (JObject)enemy;
		}

		private Fight NewFight(int attackerId, int defenderId, int playType)
		{
			var id = ++_lastFightId;
			var fight = new Fight { AttackerId = attackerId, DefenderId = defenderId };
			fight.Info = new JObject
			{
				{ "id", id },
				{ "logId", (int)id },
				{ "key", 1 },
				{ "type", FightSingleAttack },
				{ "playType", playType },
				{ "step", 0 },
				{ "seed", (int)id },
				{ "attacker", Attacker(attackerId) },
				{ "defender", Defender(defenderId) },
				{ "actions", new JArray() },
			};
			_fights[id] = fight;
			_fightLogs[(int)id] = fight;
			return fight;
		}

		/// <summary>A side's player as DetailedPlayerInfo, with the clan he is in (the fight's HUD and report name it).</summary>
		private JObject PlayerInfo(int id)
		{
			var info = (JObject)Player["userInfo"];
			var player = id != PlayerId ? (JObject)Enemy(id)["player"].DeepClone() : new JObject
			{
				{ "id", id }, { "name", info["name"] }, { "icon", info["icon"] }, { "level", info["level"] }, { "rating", 0 },
				{ "sectorInfo", new JObject { { "id", 1 }, { "coords", Player["location"]["coords"] } } },
			};
			player["clanInfo"] = ClanShortInfo(id);
			return player;
		}

		/// <summary>The units a side has at home: the player's available troops, or the enemy's.</summary>
		private JArray HomeUnits(int id)
		{
			return id == PlayerId ? (JArray)Player["location"]["units"]["owned"]["available"] : (JArray)Enemy(id)["units"];
		}

		private JObject Attacker(int id)
		{
			var units = new JArray(HomeUnits(id).Select((unit, position) => new JObject
			{
				{ "ownerId", id }, { "objectId", 0 }, { "position", position }, { "belongsTo", BelongsToPool },
				{ "id", unit["id"] }, { "level", unit["level"] }, { "count", unit["count"] },
			}));
			return new JObject
			{
				{ "player", PlayerInfo(id) }, { "units", units },
				{ "marches", new JArray() }, { "heroes", new JArray() }, { "buffs", new JArray() }, { "spells", new JArray() },
			};
		}

		private JObject Defender(int id)
		{
			var location = id == PlayerId ? (JObject)Player["location"] : (JObject)Enemy(id)["location"];
			// The fight takes every kind of building but the academy (type 1): Locations.Battle.TFightActors.AddBuildings
			// names no such kind and refuses one.
			var buildings = new JArray(((JArray)location["buildings"]).Where(building => BuildingKind(building) != 1).Select(building => new JObject
			{
				{ "objectId", building["objectId"] }, { "id", building["id"] }, { "level", building["level"] },
				{ "hp", Hitpoints(building) }, { "shots", building["remainingShots"] }, { "coords", building["coords"] },
			}));
			var bounds = location["bounds"];
			return new JObject
			{
				{ "template", new JObject { { "width", bounds["width"] }, { "height", bounds["height"] }, { "offset", bounds["offset"] }, { "prefab", location["prefab"] } } },
				{ "buildings", buildings }, { "units", new JArray() }, { "player", PlayerInfo(id) },
				{ "marches", new JArray() }, { "heroes", new JArray() }, { "buffs", new JArray() },
			};
		}

		private int BuildingKind(JToken building)
		{
			return (int)((JArray)Design["initialization"]["buildings"]).First(b => (int)b["id"] == (int)building["id"])["type"];
		}

		/// <summary>A building's hitpoints: what it has left, or those of its level (design.json) when it is whole (0).</summary>
		private int Hitpoints(JToken building)
		{
			var hp = (int)building["remainingHp"];
			if (hp > 0)
			{
				return hp;
			}
			var record = ((JArray)Design["initialization"]["buildings"]).First(b => (int)b["id"] == (int)building["id"]);
			return (int?)record["levels"][(int)building["level"]]["hitpoints"] ?? 0;
		}

		private JObject ActiveFight(Fight fight)
		{
			var attack = fight.AttackerId == PlayerId;
			return new JObject
			{
				{ "id", fight.Info["id"] }, { "enemy", PlayerInfo(attack ? fight.DefenderId : fight.AttackerId) },
				// time: the seconds since the fight started (FightsActiveWindowMeidator counts the auto landing from it).
				{ "isAttack", attack }, { "time", (int)(DateTime.UtcNow - fight.Started).TotalSeconds }, { "marchId", fight.MarchId },
			};
		}

		/// <summary>
		/// The fight's record, with the actions sent so far, to the client that joins it, at the step the fight has
		/// reached since it started (a step is a quarter of a second, Locations.Battle.TFight.STEP_TIME).
		/// </summary>
		[Request("joinFight")]
		private void JoinFight(Session session, JToken args)
		{
			Fight fight;
			if (!_fights.TryGetValue((long)args["id"], out fight) || fight.Ended)
			{
				session.SendError("fightError", "no fight " + args["id"]);
				return;
			}
			var info = (JObject)fight.Info.DeepClone();
			info["step"] = (int)((DateTime.UtcNow - fight.Started).TotalMilliseconds / 250);
			session.Send("fightInfo", info);
		}

		[Request("leaveFight")]
		private void LeaveFight(Session session, JToken args)
		{
		}

		/// <summary>A landing of the attacker: kept with the fight (for a later join or replay) and sent to the others.</summary>
		[Request("addAction")]
		private void AddAction(Session session, JToken args)
		{
			Fight fight;
			if (!_fights.TryGetValue((long)args["fightId"], out fight) || fight.Ended)
			{
				session.SendError("fightError", "no fight " + args["fightId"]);
				return;
			}
			var action = new JObject
			{
				{ "type", args["type"] }, { "actionsKey", args["key"] }, { "step", args["step"] }, { "id", args["id"] },
				{ "level", args["level"] }, { "count", args["count"] }, { "owner", args["ownerId"] }, { "order", args["orderId"] },
				{ "coords", args["coords"] }, { "ignore", false },
			};
			((JArray)fight.Info["actions"]).Add(action);
			var sent = (JObject)action.DeepClone();
			// The attacker has its own landing already; the copy it gets back is marked to be ignored.
			sent["ignore"] = true;
			session.Send("addActions", new JObject { { "items", new JArray(sent) } });
		}

		/// <summary>The player leaves the fight to end by itself: it leaves the active ones (fightEnded).</summary>
		[Request("forceFightEnd")]
		private void ForceFightEnd(Session session, JToken args)
		{
			Fight fight;
			if (_fights.TryGetValue((long)args["fightId"], out fight) && !fight.Ended)
			{
				fight.Ended = true;
				session.Send("fightEnded", ActiveFight(fight));
			}
		}

		[Request("fightStep")]
		private void FightStep(Session session, JToken args)
		{
		}

		/// <summary>
		/// The fight's end as the client played it: the fight leaves the active ones (fightEnded) and its record
		/// becomes a replay (getFight).
		/// </summary>
		[Request("fightEnded")]
		private void FightEnded(Session session, JToken args)
		{
			Fight fight;
			if (!_fights.TryGetValue((long)args["fightId"], out fight) || fight.Ended)
			{
				return;
			}
			fight.Ended = true;
			fight.Info["step"] = 0;
			fight.Info["playType"] = PlayReplay;
			session.Send("fightItems", new JObject { { "items", new JArray() } });
			session.Send("fightEnded", ActiveFight(fight));
			if (fight.DefenderId == PlayerId)
			{
				session.Send("baseUnderAttack", new JObject { { "isUnderAttack", false } });
			}
		}

		/// <summary>
		/// The units the client counted dead in the fight (the last of its end): the player's fallen troops leave its
		/// home (taken from the kinds it landed, in the order it landed them), and the fight's report goes to its
		/// mailbox (mapActionReport; param is the log id its replay button asks for). The stand-in's defences hold no
		/// units, so the dead are all the attacker's: the attack succeeded when some of the landed troops are left.
		/// </summary>
		[Request("fightDeadCount")]
		private void FightDeadCount(Session session, JToken args)
		{
			Fight fight;
			if (!_fightLogs.TryGetValue((int)args["logId"], out fight) || (fight.AttackerId != PlayerId && fight.DefenderId != PlayerId))
			{
				return;
			}
			var dead = (int)args["count"];
			var units = new JArray();
			foreach (var action in (JArray)fight.Info["actions"])
			{
				if ((int)action["type"] != ActionUnitLanding)
				{
					continue;
				}
				var count = Math.Min(dead, (int)action["count"]);
				dead -= count;
				units.Add(new JObject { { "id", action["id"] }, { "level", action["level"] }, { "count", action["count"] }, { "dead", count } });
				if (fight.AttackerId == PlayerId)
				{
					var home = Player["location"]["units"]["owned"];
					TakeUnits((JArray)home["available"], (int)action["id"], (int)action["level"], count);
					TakeUnits((JArray)home["totalAlive"], (int)action["id"], (int)action["level"], count);
				}
			}
			var attackWon = units.Any(u => (int)u["dead"] < (int)u["count"]);
			var attack = fight.AttackerId == PlayerId;
			var enemy = PlayerInfo(attack ? fight.DefenderId : fight.AttackerId);
			var reports = (JArray)Player["mail"]["reports"];
			var report = new JObject
			{
				{ "id", reports.Select(r => (long)r["id"]).DefaultIfEmpty(0).Max() + 1 }, { "time", 0 },
				{ "type", attack ? ReportAttack : ReportDefense }, { "state", attack == attackWon ? ReportSuccessful : ReportUnsuccessful },
				{ "isRead", false }, { "objectType", 1 }, { "objectName", enemy["name"] }, { "param", fight.Info["logId"] },
				{ "details", new JObject
				{
					{ "location", new JObject { { "serverId", 1 }, { "coords", fight.Info["defender"]["player"]["sectorInfo"]["coords"] }, { "name", fight.Info["defender"]["player"]["name"] }, { "skin", "" } } },
					{ "failure", 0 }, { "initiatorId", fight.AttackerId }, { "opponentId", fight.DefenderId }, { "items", new JArray() },
					{ "players", new JArray
					{
						new JObject { { "side", 0 }, { "userRatingChange", 0 }, { "user", fight.Info["attacker"]["player"] }, { "units", units }, { "buffs", new JArray() } },
						new JObject { { "side", 1 }, { "userRatingChange", 0 }, { "user", fight.Info["defender"]["player"] }, { "units", new JArray() }, { "buffs", new JArray() } },
					} },
				} },
			};
			reports.Add(report);
			var summary = (JObject)report.DeepClone();
			summary.Remove("details");
			session.Send("mapActionReport", summary);
		}

		private static void TakeUnits(JArray units, int id, int level, int count)
		{
			var unit = units.FirstOrDefault(u => (int)u["id"] == id && (int)u["level"] == level);
			if (unit != null)
			{
				unit["count"] = Math.Max(0, (int)unit["count"] - count);
			}
		}

		[Request("hash")]
		private void FightHash(Session session, JToken args)
		{
		}

		/// <summary>The hash of a fight the client played out (playType Test): the fight is over and can be replayed.</summary>
		[Request("hashFull")]
		private void FightHashFull(Session session, JToken args)
		{
			Fight fight;
			if (_fightLogs.TryGetValue((int)args["logId"], out fight))
			{
				fight.Ended = true;
				fight.Info["playType"] = PlayReplay;
			}
			FightHashes[(int)args["logId"]] = (string)args["hash"];
		}

		/// <summary>An ended fight's record, to be played again (playType Replay) from its actions.</summary>
		[Request("getFight")]
		private void GetFight(Session session, JToken args)
		{
			Fight fight;
			if (!_fightLogs.TryGetValue((int)args["logId"], out fight) || !fight.Ended)
			{
				session.SendError("getFight", "no fight " + args["logId"]);
				return;
			}
			session.Send("fightInfo", fight.Info);
		}
	}
}
