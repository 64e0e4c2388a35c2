// Stand-in for the game's server (see Server.cs): the requests of the player's profile: the avatar and the base's name.
// The base's name is kept in player.json's userInfo ("baseName"); without one the base bears the player's name.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// ChangeNameType in src/Net/ChangeNameType.cs and ChangeIconType in src/Pirates/Net/ChangeIconType.cs.
		private const int ChangeTypeUser = 0;
		private const int ChangeTypeBase = 2;

		private string BaseName
		{
			get { return (string)(Player["userInfo"]["baseName"] ?? Player["userInfo"]["name"]); }
		}

		/// <summary>
		/// A new avatar of the design's userIcons, for the item given (the client sends one it owns, or has just bought);
		/// another icon or no such item is refused with the error ErrorChangeAvatarCommand reads.
		/// </summary>
		[Request("changeIcon")]
		private void ChangeIcon(Session session, JToken args)
		{
			var icon = (string)args["icon"];
			var item = args["item"];
			if (!Design["initialization"]["userIcons"].Any(i => (string)i == icon) || !TakeItem((int)item["id"], (int)item["level"], 1))
			{
				session.SendError("changeIcon", "err_change_player_avatar");
				return;
			}
			Player["userInfo"]["icon"] = icon;
			session.Send("changeIcon", new JObject { { "type", ChangeTypeUser }, { "currentIcon", icon } });
		}

		/// <summary>The base's new name, for one item; an empty name or no such item is refused (nameError, as ErrorListener reads it).</summary>
		[Request("changeBaseName")]
		private void ChangeBaseName(Session session, JToken args)
		{
			var name = ((string)args["name"] ?? "").Trim();
			var item = args["item"];
			if (name.Length == 0 || !TakeItem((int)item["id"], (int)item["level"], 1))
			{
				session.Send("nameError", new JObject { { "error", name.Length == 0 ? "name_error" : "err_change_base_name" }, { "type", ChangeTypeBase }, { "currentName", BaseName } });
				return;
			}
			Player["userInfo"]["baseName"] = name;
			session.Send("changeName", new JObject { { "type", ChangeTypeBase }, { "currentName", name } });
		}

		/// <summary>
		/// The player's power (the rating the HUD and the profile show), at the sign-in and after each request that may
		/// change what it counts, counted as the statistics' power tab counts it (PowerStatisticRequest): the design's
		/// ratingPoints of each building's level, of each living unit's level times their count, of each research's
		/// level and of the hero's level.
		/// </summary>
		[Request("getLocation", Order = 1)]
		[Request("buildingBuild", Order = 1)]
		[Request("buildingsUpgrade", Order = 1)]
		[Request("buildingChangeType", Order = 1)]
		[Request("actionFinish", Order = 1)]
		[Request("actionFinished", Order = 1)]
		[Request("actionCancel", Order = 1)]
		[Request("accelerationProcess", Order = 1)]
		[Request("unitsTrain", Order = 1)]
		[Request("unitsTreat", Order = 1)]
		[Request("unitsRevive", Order = 1)]
		[Request("researchStart", Order = 1)]
		[Request("fightDeadCount", Order = 1)]
		[Request("applyItem", Order = 1)]
		private void SendRating(Session session, JToken args)
		{
			session.Send("rating", new JObject { { "quantity", Power() } });
		}

		/// <summary>The player's power as the rating push counts it (also the player's own rating in the top).</summary>
		private int Power()
		{
			var design = Design["initialization"];
			var location = Player["location"];
			var hero = location["heroInfo"];
			return location["buildings"].Sum(b => RatingPoints(design["buildings"], b["id"], b["level"]))
				+ location["units"]["owned"]["totalAlive"].Sum(u => RatingPoints(design["units"], u["id"], u["level"]) * (int)u["count"])
				+ location["cards"].Sum(c => RatingPoints(design["cards"], c["id"], c["level"]))
				+ RatingPoints(design["units"], hero["unitId"], hero["level"]);
		}

		/// <summary>The ratingPoints of a design record's level (its levels listed from level 0), 0 where it has none.</summary>
		private static int RatingPoints(JToken records, JToken id, JToken level)
		{
			var record = records.FirstOrDefault(r => (int)r["id"] == (int)id);
			var levelRecord = record == null ? null : record["levels"].ElementAtOrDefault((int)level);
			return levelRecord == null ? 0 : (int?)levelRecord["ratingPoints"] ?? 0;
		}
	}
}
