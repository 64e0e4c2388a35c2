// Stand-in for the game's server (see Server.cs): the world map's requests (servers, the cells of a region, bookmarks,
// marches) answered from the map part of the player's state (player.json "map": the player's server, the servers, the
// other players, monsters and deposits around the base, bookmarks and marches).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private JObject Map
		{
			get { return (JObject)Player["map"]; }
		}

		private JToken UserCoords
		{
			get { return Player["location"]["coords"]; }
		}

		/// <summary>
		/// Sent with the user's info, as the client's map waits for it (MapUserInfoCommand: the player's server and
		/// base; MapFavoritesCommand: the bookmarks).
		/// </summary>
		[Request("initUserInfo")]
		private void SendMapUserInfo(Session session, JToken args)
		{
			session.Send("mapUserInfo", new JObject
			{
				{ "serverId", Map["serverId"] },
				{ "coords", UserCoords },
				{ "baseName", BaseName },
				{ "baseInTheFire", 0 },
				{ "basePremium", 0 },
			});
			session.Send("mapFavorites", new JObject { { "items", new JArray(Map["favorites"].Select(Favorite)) } });
		}

		/// <summary>The player's own base as a cell of the map (MapUser).</summary>
		private JObject UserCell()
		{
			var user = Player["userInfo"];
			return new JObject
			{
				{ "serverId", Map["serverId"] },
				{ "coords", UserCoords },
				{ "id", user["id"] },
				{ "name", user["name"] },
				{ "baseName", BaseName },
				{ "level", user["level"] },
				{ "icon", user["icon"] },
				{ "rating", Power() },
				{ "commandCenterLevel", 1 },
				{ "skinId", 1 },
			};
		}

		private static bool InRegion(JToken cell, JToken region)
		{
			int x = (int)cell["coords"]["x"], y = (int)cell["coords"]["y"];
			return x >= (int)region["x"] && x < (int)region["x"] + (int)region["width"]
				&& y >= (int)region["y"] && y < (int)region["y"] + (int)region["height"];
		}

		private JArray CellsIn(string kind, JToken region, int serverId)
		{
			return new JArray(Map[kind].Where(c => InRegion(c, region) && (int)(c["serverId"] ?? Map["serverId"]) == serverId)
				.Select(c => { var cell = (JObject)c.DeepClone(); cell["serverId"] = serverId; return cell; }));
		}

		[Request("mapGetServers")]
		private void MapGetServers(Session session, JToken args)
		{
			session.Send("mapServers", new JObject { { "servers", Map["servers"] } });
		}

		[Request("mapGetServerInfo")]
		private void MapGetServerInfo(Session session, JToken args)
		{
			var server = Map["servers"].FirstOrDefault(s => (int)s["id"] == (int)args["serverId"]);
			if (server == null)
			{
				session.SendError("mapServerInfo", "no server " + args["serverId"]);
				return;
			}
			session.Send("mapServerInfo", server);
		}

		/// <summary>The enemy marches coming at the player's base (MapWatchtowerCommand).</summary>
		[Request("mapGetWatchtowerInfo")]
		private void MapGetWatchtowerInfo(Session session, JToken args)
		{
			var attacking = Marches.Where(m => (int)m["owner"]["id"] != PlayerId && (int)m["type"] == MarchFight && JToken.DeepEquals(m["to"], UserCoords));
			session.Send("mapWatchtower", new JObject { { "marches", new JArray(attacking.Select(AttackingMarch)) } });
		}

		/// <summary>An enemy march as the watchtower sees it (MapAttackingMarch).</summary>
		private static JObject AttackingMarch(JToken march)
		{
			return new JObject
			{
				{ "marchId", march["marchId"] },
				{ "showTime", true },
				{ "owner", march["owner"] },
				{ "units", march["units"] },
				{ "totalUnitsCount", march["units"].Sum(u => (int)u["count"]) },
				{ "serverId", march["serverId"] },
				{ "coords", march["from"] },
			};
		}

		/// <summary>
		/// Another player's move, for a test or a hand run: the player of that id on the map sends his troops at the
		/// player's base; the client is told of the incoming attack (mapAttackingMarch).
		/// </summary>
		public void EnemyAttack(int userId, JArray units)
		{
			lock (_sync)
			{
				var march = MarchAtPlayer(Map["users"].First(u => (int)u["id"] == userId), MarchFight, units, 2);
				Marches.Add(march);
				Push("mapAttackingMarch", AttackingMarch(march));
				StartMarchClock();
			}
		}

		/// <summary>
		/// A march of another player on the map (the user's cell, with the clan he is in) set out at the player's base with
		/// his units, on its way for the time the distance takes; not yet added to the marches.
		/// </summary>
		private JObject MarchAtPlayer(JToken user, int type, JToken units, int fightMode)
		{
			var owner = (JObject)user.DeepClone();
			owner["serverId"] = Map["serverId"];
			owner["clanInfo"] = ClanShortInfo((int)user["id"]);
			int dx = (int)user["coords"]["x"] - (int)UserCoords["x"], dy = (int)user["coords"]["y"] - (int)UserCoords["y"];
			var march = new JObject
			{
				{ "serverId", Map["serverId"] },
				{ "marchId", Marches.Select(m => (int)m["marchId"]).DefaultIfEmpty(0).Max() + 1 },
				{ "owner", owner },
				{ "includeHero", false },
				{ "type", type },
				{ "from", user["coords"].DeepClone() },
				{ "to", UserCoords.DeepClone() },
				{ "timeToStart", 0 },
				{ "resources", new JArray() },
				{ "units", units },
				{ "supports", new JArray() },
				{ "blocked", false },
				{ "objectInfo", new JObject { { "id", PlayerId }, { "level", Player["userInfo"]["level"] }, { "type", 1 }, { "name", Player["userInfo"]["name"] }, { "icon", Player["userInfo"]["icon"] } } },
				{ "fightMode", fightMode },
			};
			StartLeg(march, StatusHike, Math.Max(1, Math.Round(Math.Sqrt(dx * dx + dy * dy) * MarchSecondsPerCell)));
			return march;
		}

		/// <summary>The users, monsters and deposits of the region asked for, the player's own base among them.</summary>
		[Request("mapGetRegion")]
		private void MapGetRegion(Session session, JToken args)
		{
			var serverId = (int)args["serverId"];
			var region = new JObject { { "x", args["x"] }, { "y", args["y"] }, { "width", args["width"] }, { "height", args["height"] } };
			var users = CellsIn("users", region, serverId);
			var self = UserCell();
			if (serverId == (int)Map["serverId"] && InRegion(self, region))
			{
				users.Add(self);
			}
			session.Send("mapRegion", new JObject
			{
				{ "serverId", serverId },
				{ "region", region },
				{ "users", users },
				{ "npcs", CellsIn("npcs", region, serverId) },
				{ "deposits", CellsIn("deposits", region, serverId) },
			});
		}

		[Request("mapAddFavorite")]
		[Request("mapUpdateFavorite")]
		private void MapSaveFavorite(Session session, JToken args)
		{
			var favorites = (JArray)Map["favorites"];
			var favorite = favorites.FirstOrDefault(f => JToken.DeepEquals(f["coords"], args["coords"]));
			if (favorite == null)
			{
				favorite = new JObject { { "coords", args["coords"] }, { "createTime", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
				favorites.Add(favorite);
			}
			favorite["index"] = args["index"];
			favorite["comment"] = args["comment"];
		}

		/// <summary>
		/// A bookmark with its cell's type, name and icon (MapFavorite), as the bookmark editor takes them on adding it: a
		/// player's name and his island skin's prefab, a deposit's or monster's design record's name and icon; on an empty
		/// cell it stays type 0 (the list's ocean).
		/// </summary>
		private JToken Favorite(JToken favorite)
		{
			int type;
			var result = favorite.DeepClone();
			var cell = CellAt(favorite["coords"], out type);
			var map = Design["initialization"]["map"];
			if (type == 1)
			{
				var skin = map["locationSkins"].First(s => (int)s["id"] == (int)cell["skinId"]);
				result["name"] = cell["name"];
				result["icon"] = skin["prefab"];
			}
			else if (cell != null)
			{
				var record = map[type == 2 ? "deposits" : "npcs"].First(r => (int)r["id"] == (int)cell["id"]);
				result["name"] = record["name"];
				result["icon"] = record["icon"];
			}
			result["type"] = cell == null ? 0 : type;
			return result;
		}

		[Request("mapRemoveFavorite")]
		private void MapRemoveFavorite(Session session, JToken args)
		{
			var favorites = (JArray)Map["favorites"];
			foreach (var favorite in favorites.Where(f => JToken.DeepEquals(f["coords"], args["coords"])).ToList())
			{
				favorite.Remove();
			}
		}
	
		// MarchType, MarchStatus and MapMarchObjectType in src/Map/Marches.cs, src/Map/MapMarchObjectType.cs.
		private const int MarchNpc = 1, MarchDeposit = 2, MarchScouting = 3, MarchResources = 4, MarchDefenceUnits = 6, MarchFight = 7;
		private const int StatusHike = 2, StatusStanding = 3, StatusGoBack = 4;

		/// <summary>
		/// Seconds a march takes a cell of the way (the client shows the time the server gives, but the send-resources window
		/// reckons with design.json's resources_march_speed: 3600 / this cells an hour).
		/// </summary>
		public double MarchSecondsPerCell = 3;

		private JArray Marches
		{
			get { return (JArray)Map["marches"]; }
		}

		private JArray Pool
		{
			get { return (JArray)Player["location"]["units"]["owned"]["inPool"]; }
		}

		/// <summary>A player (type 1, the own base too), deposit (2) or monster (3) at the coordinates, or null.</summary>
		private JToken CellAt(JToken coords, out int type)
		{
			type = 1;
			if (JToken.DeepEquals(coords, UserCoords))
			{
				return UserCell();
			}
			var kinds = new[] { "users", "deposits", "npcs" };
			for (type = 1; type <= kinds.Length; type++)
			{
				var cell = Map[kinds[type - 1]].FirstOrDefault(c => JToken.DeepEquals(c["coords"], coords));
				if (cell != null)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>The map object at the coordinates: its march object info (MapMarchObjectInfo), or null.</summary>
		private JObject ObjectAt(JToken coords)
		{
			if (JToken.DeepEquals(coords, UserCoords))
			{
				return null;
			}
			int type;
			var cell = CellAt(coords, out type);
			if (cell == null)
			{
				return null;
			}
			var info = new JObject { { "id", cell["id"] }, { "level", cell["level"] }, { "name", cell["name"] ?? "" }, { "icon", cell["icon"] ?? "" } };
			info["type"] = type;
			info["maxCollectResourcesCount"] = cell["resourcesLeft"] ?? 0;
			return info;
		}

		/// <summary>
		/// A march set out: its troops leave the pool, and the client gets the march (mapMarch) and its pool (units).
		/// Refused (an error reply) when the target is gone or the pool lacks the troops.
		/// </summary>
		private void AddMarch(Session session, JToken args, int type, JToken coords, JArray units, JArray resources)
		{
			var target = ObjectAt(coords);
			if (target == null)
			{
				session.SendError("mapMarch", "no object at " + coords.ToString(Newtonsoft.Json.Formatting.None));
				return;
			}
			foreach (var unit in units)
			{
				var owned = Pool.FirstOrDefault(u => (int)u["id"] == (int)unit["id"] && (int)u["level"] == (int)unit["level"]);
				if (owned == null || (int)owned["count"] < (int)unit["count"])
				{
					session.SendError("mapMarch", "not enough units " + unit["id"]);
					return;
				}
			}
			foreach (var unit in units)
			{
				var owned = Pool.First(u => (int)u["id"] == (int)unit["id"] && (int)u["level"] == (int)unit["level"]);
				owned["count"] = (int)owned["count"] - (int)unit["count"];
			}

			int dx = (int)coords["x"] - (int)UserCoords["x"], dy = (int)coords["y"] - (int)UserCoords["y"];
			var time = Math.Max(1, Math.Round(Math.Sqrt(dx * dx + dy * dy) * MarchSecondsPerCell));
			var id = Marches.Select(m => (int)m["marchId"]).DefaultIfEmpty(0).Max() + 1;
			var march = new JObject
			{
				{ "serverId", Map["serverId"] },
				{ "marchId", id },
				{ "owner", UserCell() },
				{ "includeHero", args["hero"] ?? false },
				{ "type", type },
				{ "from", UserCoords.DeepClone() },
				{ "to", coords.DeepClone() },
				{ "timeToStart", 0 },
				{ "resources", resources ?? new JArray() },
				{ "units", units },
				{ "supports", new JArray() },
				{ "blocked", false },
				{ "objectInfo", target },
				{ "fightMode", args["mode"] ?? 0 },
			};
			StartLeg(march, StatusHike, time);
			Marches.Add(march);
			session.Send("mapMarch", march);
			session.Send("units", Player["location"]["units"]);
			StartMarchClock();
		}

		private static double Seconds
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; }
		}

		/// <summary>A leg of a march (out, or back home) starts now and lasts time seconds ("legStart", "legTime").</summary>
		private static void StartLeg(JToken march, int status, double time)
		{
			march["status"] = status;
			march["legStart"] = Seconds;
			march["legTime"] = time;
			UpdateMarchTime(march);
		}

		private static void UpdateMarchTime(JToken march)
		{
			var passed = Math.Min((double)march["legTime"], Seconds - (double)march["legStart"]);
			march["passedTime"] = passed;
			march["remainingTime"] = (double)march["legTime"] - passed;
		}

		private System.Threading.Timer _marchClock;

		/// <summary>Marches move on in the server's time: they arrive, stand, come home (and their troops go back to the pool).</summary>
		private void StartMarchClock()
		{
			if (_marchClock == null)
			{
				_marchClock = new System.Threading.Timer(state => { lock (_sync) { MarchClockTick(); } }, null, 250, 250);
			}
		}

		private void MarchClockTick()
		{
			if (!Marches.Any() && _marchClock != null)
			{
				_marchClock.Dispose();
				_marchClock = null;
			}
			foreach (var march in Marches.ToList())
			{
				UpdateMarchTime(march);
				if ((double)march["remainingTime"] > 0)
				{
					continue;
				}
				var status = (int)march["status"];
				var type = (int)march["type"];
				if (status == StatusHike && (type == MarchDeposit || type == MarchDefenceUnits))
				{
					StartLeg(march, StatusStanding, 0);
					Push("mapMarch", march);
				}
				else if (status == StatusHike && (type == MarchScouting || type == MarchNpc || type == MarchResources))
				{
					StartLeg(march, StatusGoBack, (double)march["legTime"]);
					Push("mapMarch", march);
				}
				else if (status == StatusHike && type == MarchFight)
				{
					FightMarchArrived(march);
				}
				else if (status == StatusGoBack)
				{
					ComeHome(march);
				}
			}
		}

		/// <summary>
		/// A fight march at a player's base starts the fight (BattleRequests' StartFight): the player's march then sails
		/// home; another player's march at the player's base is spent in the fight at the base.
		/// </summary>
		private void FightMarchArrived(JToken march)
		{
			var own = (int)march["owner"]["id"] == PlayerId;
			var enemyId = own ? (int)march["objectInfo"]["id"] : (int)march["owner"]["id"];
			if (Player["enemies"] != null && Player["enemies"].Any(e => (int)e["player"]["id"] == enemyId))
			{
				StartFight(enemyId, own, (int)march["marchId"]);
			}
			if (own)
			{
				StartLeg(march, StatusGoBack, (double)march["legTime"]);
				Push("mapMarch", march);
				return;
			}
			march.Remove();
			Push("mapRemoveMarch", new JObject { { "marchId", march["marchId"] }, { "serverId", march["serverId"] } });
		}

		/// <summary>A march back home: its troops go back to the pool and the march is gone.</summary>
		private void ComeHome(JToken march)
		{
			foreach (var unit in march["units"])
			{
				var owned = Pool.FirstOrDefault(u => (int)u["id"] == (int)unit["id"] && (int)u["level"] == (int)unit["level"]);
				if (owned == null)
				{
					Pool.Add(unit.DeepClone());
				}
				else
				{
					owned["count"] = (int)owned["count"] + (int)unit["count"];
				}
			}
			march.Remove();
			Push("mapRemoveMarch", new JObject { { "marchId", march["marchId"] }, { "serverId", march["serverId"] } });
			Push("units", Player["location"]["units"]);
		}

		/// <summary>
		/// A recall: a march under way turns back (spending the recall item the client names), a march that stands
		/// sails home.
		/// </summary>
		[Request("mapRemoveMarch")]
		private void MapRemoveMarch(Session session, JToken args)
		{
			var march = Marches.FirstOrDefault(m => (int)m["marchId"] == (int)args["marchId"]);
			if (march == null)
			{
				session.SendError("mapRemoveMarch", "no march " + args["marchId"]);
				return;
			}
			var item = args["item"];
			if (item != null && !TakeItem(item))
			{
				session.SendError("mapRemoveMarch", "no item " + item["id"]);
				return;
			}
			UpdateMarchTime(march);
			var status = (int)march["status"];
			if (status == StatusHike)
			{
				StartLeg(march, StatusGoBack, Math.Max(1, (double)march["passedTime"]));
			}
			else if (status == StatusStanding)
			{
				int dx = (int)march["to"]["x"] - (int)march["from"]["x"], dy = (int)march["to"]["y"] - (int)march["from"]["y"];
				StartLeg(march, StatusGoBack, Math.Max(1, Math.Round(Math.Sqrt(dx * dx + dy * dy) * MarchSecondsPerCell)));
			}
			session.Send("mapMarch", march);
			StartMarchClock();
		}

		[Request("mapAddFightMarch")]
		private void MapAddFightMarch(Session session, JToken args)
		{
			AddMarch(session, args, MarchFight, args["coords"], (JArray)args["items"], null);
		}

		[Request("mapAddScoutingMarch")]
		private void MapAddScoutingMarch(Session session, JToken args)
		{
			AddMarch(session, args, MarchScouting, args["coords"], (JArray)args["items"], null);
		}

		[Request("mapAddReinforcementMarch")]
		private void MapAddReinforcementMarch(Session session, JToken args)
		{
			AddMarch(session, args, MarchDefenceUnits, args["coords"], (JArray)args["items"], null);
		}

		[Request("mapAddDepositMarch")]
		private void MapAddDepositMarch(Session session, JToken args)
		{
			AddMarch(session, args, MarchDeposit, args["coords"], (JArray)args["items"], null);
		}

		/// <summary>
		/// A hunt: the hero alone sails to the monster for count attacks, each costing the hero the energy of the
		/// design's requirement (March, AttackNpc, the monster's level); the client gets the hero back (heroInfo).
		/// </summary>
		[Request("mapAddNPCMarch")]
		private void MapAddNpcMarch(Session session, JToken args)
		{
			var hero = Player["location"]["heroInfo"];
			var npc = Map["npcs"].FirstOrDefault(n => JToken.DeepEquals(n["coords"], args["coords"]));
			var requirement = npc == null ? null : Design["initialization"]["requirements"].FirstOrDefault(r =>
				(string)r["actor"] == "March" && (string)r["action"] == "AttackNpc" && (int)r["level"] == (int)npc["level"]);
			var price = requirement == null ? 0 : requirement["items"].Where(i => (string)i["type"] == "HeroEnergy").Sum(i => (int)i["value"]) * (int)args["count"];
			if (hero == null || hero.Type == JTokenType.Null || (double)hero["energy"] < price)
			{
				session.SendError("mapMarch", "no energy for " + args["count"] + " attacks");
				return;
			}
			hero["energy"] = (double)hero["energy"] - price;
			args["hero"] = true;
			AddMarch(session, args, MarchNpc, args["coords"], new JArray(), null);
			session.Send("heroInfo", hero);
		}

		/// <summary>The player's marches (MapMarchesFullInfoCommand).</summary>
		[Request("mapGetMarches")]
		private void MapGetMarches(Session session, JToken args)
		{
			foreach (var march in Marches)
			{
				UpdateMarchTime(march);
			}
			session.Send("mapMarches", new JObject { { "marches", new JArray(Marches.Where(m => (int)m["serverId"] == (int)args["serverId"])) } });
		}
	
		/// <summary>Takes one of the item the client names from the location's items; false when there is none.</summary>
		private bool TakeItem(JToken item)
		{
			var owned = ((JArray)Player["location"]["items"]).FirstOrDefault(i => (int)i["id"] == (int)item["id"]);
			if (owned == null || (int)owned["count"] < 1)
			{
				return false;
			}
			owned["count"] = (int)owned["count"] - 1;
			return true;
		}

		/// <summary>
		/// The base moves to a free cell for the relocation item: the old cell is cleared (mapRemoveObject) and the
		/// client's map starts again from the new coordinates (mapUserInfo). Refused for a cell that is taken.
		/// </summary>
		[Request("mapChangeCoords")]
		[Request("mapChangeServer")]
		private void MapChangeCoords(Session session, JToken args)
		{
			var coords = args["coords"];
			var serverId = (int)args["serverId"];
			if (!Map["servers"].Any(s => (int)s["id"] == serverId) || CellsIn("users", Cell(coords), serverId).Any() || CellsIn("npcs", Cell(coords), serverId).Any()
				|| CellsIn("deposits", Cell(coords), serverId).Any() || (serverId == (int)Map["serverId"] && JToken.DeepEquals(coords, UserCoords)))
			{
				session.SendError("mapChangeCoords", "cell taken " + coords.ToString(Newtonsoft.Json.Formatting.None));
				return;
			}
			if (!TakeItem(args["item"]))
			{
				session.SendError("mapChangeCoords", "no item " + args["item"]["id"]);
				return;
			}
			MoveBase(session, serverId, coords);
		}

		private static JObject Cell(JToken coords)
		{
			return new JObject { { "x", coords["x"] }, { "y", coords["y"] }, { "width", 1 }, { "height", 1 } };
		}

		private void MoveBase(Session session, int serverId, JToken coords)
		{
			session.Send("mapRemoveObject", new JObject { { "serverId", Map["serverId"] }, { "coords", UserCoords.DeepClone() }, { "type", 0 }, { "id", PlayerId } });
			Map["serverId"] = serverId;
			Player["location"]["coords"] = new JObject { { "x", coords["x"] }, { "y", coords["y"] } };
			SendMapUserInfo(session, null);
		}

		/// <summary>The server's offer, for a test or a hand run: the player's base may move to that archipelago (transferInfo).</summary>
		public void OfferTransfer(int serverId, int seconds)
		{
			lock (_sync)
			{
				var server = Map["servers"].First(s => (int)s["id"] == serverId);
				Map["transfer"] = new JObject { { "id", serverId }, { "name", server["name"] }, { "remainingTime", seconds } };
				Push("transferInfo", Map["transfer"]);
			}
		}

		/// <summary>The offered transfer taken: the base moves to the offered archipelago, at its coordinates there.</summary>
		[Request("mapTransfer")]
		private void MapTransfer(Session session, JToken args)
		{
			var transfer = Map["transfer"];
			if (transfer == null || transfer.Type == JTokenType.Null)
			{
				session.SendError("mapTransfer", "no transfer offered");
				return;
			}
			((JObject)Map).Remove("transfer");
			MoveBase(session, (int)transfer["id"], UserCoords.DeepClone());
		}

		/// <summary>A player's profile (UserProfileCommand), for a player of the map or the player himself.</summary>
		[Request("userProfile")]
		private void UserProfile(Session session, JToken args)
		{
			var id = (int)args["id"];
			var user = id == PlayerId ? UserCell() : (JObject)Map["users"].FirstOrDefault(u => (int)u["id"] == id);
			if (user == null)
			{
				session.SendError("userProfile", "no user " + id);
				return;
			}
			session.Send("userProfile", new JObject
			{
				{ "user", new JObject
					{
						{ "id", id }, { "name", user["name"] }, { "icon", user["icon"] }, { "rating", user["rating"] }, { "status", 0 }, { "premiumId", 0 },
						{ "clanInfo", user["clanInfo"] }, { "sectorInfo", new JObject { { "id", user["serverId"] ?? Map["serverId"] }, { "coords", user["coords"] } } },
					}
				},
				{ "stats", new JObject() },
				{ "hero", new JObject { { "name", "" }, { "unitId", 0 }, { "experience", 0 }, { "level", 1 } } },
				{ "heroItems", new JObject { { "slots", new JArray() }, { "items", new JArray() }, { "composite", new JArray() } } },
			});
		}

		/// <summary>Resources sent to another player: they leave the base's stock and sail to him (a march of type Resources).</summary>
		[Request("mapAddResourcesMarch")]
		private void MapAddResourcesMarch(Session session, JToken args)
		{
			var user = Map["users"].FirstOrDefault(u => (int)u["id"] == (int)args["userId"]);
			var stock = (JArray)Player["location"]["items"];
			if (user == null || args["items"].Any(r => stock.All(i => (int)i["id"] != (int)r["id"] || (int)i["count"] < (int)r["count"])))
			{
				session.SendError("mapMarch", "cannot send resources to " + args["userId"]);
				return;
			}
			foreach (var resource in args["items"])
			{
				var owned = stock.First(i => (int)i["id"] == (int)resource["id"]);
				owned["count"] = (int)owned["count"] - (int)resource["count"];
			}
			AddMarch(session, args, MarchResources, user["coords"], new JArray(), (JArray)args["items"]);
		}
}
}
