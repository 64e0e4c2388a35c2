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
	}
}
