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
		/// Pushed with the user's info, as the client's map waits for it (MapUserInfoCommand: the player's server and
		/// base; MapFavoritesCommand: the bookmarks).
		/// </summary>
		private void SendMapUserInfo(Session session)
		{
			session.Send("mapUserInfo", new JObject
			{
				{ "serverId", Map["serverId"] },
				{ "coords", UserCoords },
				{ "baseName", Player["userInfo"]["name"] },
				{ "baseInTheFire", 0 },
				{ "basePremium", 0 },
			});
			session.Send("mapFavorites", new JObject { { "items", Map["favorites"] } });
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
				{ "baseName", user["name"] },
				{ "level", user["level"] },
				{ "icon", user["icon"] },
				{ "rating", Player["location"]["ownerInfo"]["rating"] },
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
			session.Send("mapWatchtower", new JObject { { "marches", Map["attacking"] ?? new JArray() } });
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

		/// <summary>Seconds a march takes a cell of the way (the client shows the time the server gives).</summary>
		public double MarchSecondsPerCell = 3;

		private JArray Marches
		{
			get { return (JArray)Map["marches"]; }
		}

		private JArray Pool
		{
			get { return (JArray)Player["location"]["units"]["owned"]["inPool"]; }
		}

		/// <summary>The map object at the coordinates: its march object info (MapMarchObjectInfo), or null.</summary>
		private JObject ObjectAt(JToken coords)
		{
			if (JToken.DeepEquals(coords, UserCoords))
			{
				return null;
			}
			foreach (var kind in new[] { "users", "deposits", "npcs" })
			{
				var cell = Map[kind].FirstOrDefault(c => JToken.DeepEquals(c["coords"], coords));
				if (cell != null)
				{
					var info = new JObject { { "id", cell["id"] }, { "level", cell["level"] }, { "name", cell["name"] ?? "" }, { "icon", cell["icon"] ?? "" } };
					info["type"] = kind == "users" ? 1 : kind == "deposits" ? 2 : 3;
					info["maxCollectResourcesCount"] = cell["resourcesLeft"] ?? 0;
					return info;
				}
			}
			return null;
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
				{ "status", StatusHike },
				{ "type", type },
				{ "from", UserCoords.DeepClone() },
				{ "to", coords.DeepClone() },
				{ "passedTime", 0 },
				{ "remainingTime", time },
				{ "timeToStart", 0 },
				{ "resources", resources ?? new JArray() },
				{ "units", units },
				{ "supports", new JArray() },
				{ "blocked", false },
				{ "objectInfo", target },
				{ "fightMode", args["mode"] ?? 0 },
			};
			Marches.Add(march);
			session.Send("mapMarch", march);
			session.Send("units", Player["location"]["units"]);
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

		/// <summary>The player's marches (MapMarchesFullInfoCommand).</summary>
		[Request("mapGetMarches")]
		private void MapGetMarches(Session session, JToken args)
		{
			session.Send("mapMarches", new JObject { { "marches", new JArray(Marches.Where(m => (int)m["serverId"] == (int)args["serverId"])) } });
		}
	}
}
