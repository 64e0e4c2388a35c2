/*
 * Builds each map command as a JSON object whose only key is the command name and whose value
 * holds the named arguments, then hands it to the inherited Send. Enum arguments go in as their
 * integer values, while points, items and item arrays are added to the object as given. Each
 * method sends exactly one command.
 */
using Common.Data;
using Map.Data;

namespace Map
{
	/// <summary>
	/// The map's requests to the server, one JSON command each, built the way Net.ServerRequest builds
	/// its own: an object with a single key, the command name, whose value holds the arguments.
	/// </summary>
	public class MapServerRequest : global::Net.ServerSendRequest
	{
		/// <summary>
		/// Commands without arguments still carry an empty object as their value.
		/// </summary>
		public virtual void mapGetServers()
		{
			this.Send(new JObject { {"mapGetServers", new JObject()} });
		}

		public virtual void mapGetServerInfo(int serverId)
		{
			this.Send(new JObject { {"mapGetServerInfo", new JObject { {"serverId", serverId} }} });
		}

		public virtual void mapGetWatchtowerInfo()
		{
			this.Send(new JObject { {"mapGetWatchtowerInfo", new JObject()} });
		}

		public virtual void mapTransfer()
		{
			this.Send(new JObject { {"mapTransfer", new JObject()} });
		}

		/// <summary>
		/// The region is flattened into four keys rather than nested; for example, a region at
		/// 10,20 of size 5 by 5 gives x 10, y 20, width 5 and height 5.
		/// </summary>
		public virtual void mapGetRegion(int serverId, Region region)
		{
			this.Send(new JObject { {"mapGetRegion",
				new JObject { {"serverId", serverId}, {"x", region.x}, {"y", region.y}, {"width", region.width}, {"height", region.height} }
			} });
		}

		public virtual void mapGetMarches(int serverId)
		{
			this.Send(new JObject { {"mapGetMarches", new JObject { {"serverId", serverId} }} });
		}

		/// <summary>
		/// item is the recall item spent on a march under way; a march that stands is recalled without one.
		/// </summary>
		public virtual void mapRemoveMarch(int serverId, int marchId, ItemLevelCount item = null)
		{
			var args = new JObject { {"serverId", serverId}, {"marchId", marchId} };
			// Without an item, the "item" key is left out entirely rather than added with a null
			// value.
			if (item != null)
			{
				args.Add("item", item);
			}
			this.Send(new JObject { {"mapRemoveMarch", args} });
		}

		/// <summary>
		/// The fight mode goes out as the integer value of its enum.
		/// </summary>
		public virtual void changeFightMode(int marchId, MarchFightMode mode)
		{
			this.Send(new JObject { {"changeFightMode", new JObject { {"marchId", marchId}, {"mode", (int) mode} }} });
		}

		/// <summary>
		/// Adding and updating a favourite send the same three keys and differ only in the command
		/// name.
		/// </summary>
		public virtual void mapAddFavorite(Point coords, int index, string comment)
		{
			this.Send(new JObject { {"mapAddFavorite", new JObject { {"coords", coords}, {"index", index}, {"comment", comment} }} });
		}

		public virtual void mapUpdateFavorite(Point coords, int index, string comment)
		{
			this.Send(new JObject { {"mapUpdateFavorite", new JObject { {"coords", coords}, {"index", index}, {"comment", comment} }} });
		}

		/// <summary>
		/// A favourite is removed by its coordinates alone, without its index or comment.
		/// </summary>
		public virtual void mapRemoveFavorite(Point coords)
		{
			this.Send(new JObject { {"mapRemoveFavorite", new JObject { {"coords", coords} }} });
		}

		public virtual void mapChangeServer(int serverId, Point coords, ItemLevelCount item)
		{
			// item is put in the arguments without the null check that mapRemoveMarch makes.
			this.Send(new JObject { {"mapChangeServer", new JObject { {"serverId", serverId}, {"coords", coords}, {"item", item} }} });
		}

		/// <summary>
		/// coords comes before serverId in the parameters, the reverse of mapChangeServer, so
		/// callers must mind the order; the keys sent are the same.
		/// </summary>
		public virtual void mapChangeCoords(Point coords, int serverId, ItemLevelCount item)
		{
			this.Send(new JObject { {"mapChangeCoords", new JObject { {"serverId", serverId}, {"coords", coords}, {"item", item} }} });
		}

		public virtual void mapAddResourcesMarch(int serverId, int userId, ItemCount[] items)
		{
			this.Send(new JObject { {"mapAddResourcesMarch", new JObject { {"serverId", serverId}, {"userId", userId}, {"items", items} }} });
		}

		public virtual void mapAddNPCMarch(int serverId, int objectId, int count, Point coords)
		{
			this.Send(new JObject { {"mapAddNPCMarch",
				new JObject { {"serverId", serverId}, {"objectId", objectId}, {"count", count}, {"coords", coords} }
			} });
		}

		public virtual void mapAddDepositMarch(int serverId, int objectId, ItemLevelCount[] items, bool hero, Point coords)
		{
			this.Send(new JObject { {"mapAddDepositMarch",
				new JObject { {"serverId", serverId}, {"objectId", objectId}, {"items", items}, {"hero", hero}, {"coords", coords} }
			} });
		}

		/// <summary>
		/// mode is a MapFightMode here, sent as an integer just as changeFightMode sends its
		/// MarchFightMode.
		/// </summary>
		public virtual void mapAddFightMarch(int serverId, int objectId, Point coords, ItemLevelCount[] items, bool hero, MapFightMode mode)
		{
			this.Send(new JObject { {"mapAddFightMarch",
				new JObject { {"serverId", serverId}, {"objectId", objectId}, {"coords", coords}, {"items", items}, {"hero", hero}, {"mode", (int) mode} }
			} });
		}

		/// <summary>
		/// duration is sent exactly as the caller gives it, with no conversion.
		/// </summary>
		public virtual void mapAddReinforcementMarch(int serverId, int objectId, ItemLevelCount[] items, bool hero, int duration, Point coords)
		{
			this.Send(new JObject { {"mapAddReinforcementMarch",
				new JObject { {"serverId", serverId}, {"objectId", objectId}, {"items", items}, {"hero", hero}, {"duration", duration}, {"coords", coords} }
			} });
		}

		/// <summary>
		/// The scouting type goes out as its integer value.
		/// </summary>
		public virtual void mapAddScoutingMarch(int serverId, int objectId, ScoutingType type, ItemLevelCount[] items, bool hero, Point coords)
		{
			this.Send(new JObject { {"mapAddScoutingMarch",
				new JObject { {"serverId", serverId}, {"objectId", objectId}, {"type", (int) type}, {"items", items}, {"hero", hero}, {"coords", coords} }
			} });
		}
	}
}
