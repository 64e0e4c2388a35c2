using System.Linq;
using Locations;
using Newtonsoft.Json.Linq;
using Locations.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Troops
{
	/// <summary>The game at the player's base, reached the way the tests of the troops' jobs need it.</summary>
	public static class TroopsRun
	{
		/// <summary>Taps the building of that object id: the location selects it and shows its ring menu.</summary>
		public static void Tap(this StartRun run, int objectId)
		{
			var location = run.Get<LocationModel>().Current;
			location.Get<LocationSelectManager>().Select(location.Get<LocationBuildingManager>().Get(objectId));
		}

		/// <summary>Taps a building and clicks the button of its ring menu, named after the button's prefab.</summary>
		public static bool TapAndChoose(this StartRun run, int objectId, string button)
		{
			run.Tap(objectId);
			return run.RunUntil(() => EngineLoop.Click(button + "(Clone)/_button"));
		}

		/// <summary>Clicks the child of that name under the index-th view of type T (rows of a list share their names).</summary>
		public static bool ClickIn<T>(this StartRun run, int index, string child) where T : Component
		{
			var rows = Object.FindObjectsOfType<T>().Where(v => v.gameObject.activeInHierarchy).ToList();
			if (rows.Count <= index)
			{
				return false;
			}
			var name = rows[index].gameObject.name;
			rows[index].gameObject.name = "row";
			try
			{
				return EngineLoop.Click("row/" + child);
			}
			finally
			{
				rows[index].gameObject.name = name;
			}
		}

		public static bool WaitFor<T>(this StartRun run) where T : Component
		{
			return run.RunUntil(() => Object.FindObjectsOfType<T>().Any(v => v is Component c && c.gameObject.activeInHierarchy));
		}

		/// <summary>Gives the player's base a building of that design id at level 1 (its object id is the design id), before the start.</summary>
		public static void AddBuilding(this StartRun run, int id, int x, int y)
		{
			((JArray)run.Server.Player["location"]["buildings"]).Add(Newtonsoft.Json.Linq.JObject.Parse(string.Format(
				"{{\"objectId\": {0}, \"id\": {0}, \"level\": 1, \"coords\": {{\"x\": {1}, \"y\": {2}}}, \"remainingHp\": 0, \"remainingShots\": 0}}", id, x, y)));
		}

		/// <summary>Sets the design's time of an action to seconds, before the game reads the design.</summary>
		public static void SetTime(this StartRun run, string actor, string action, int id, int seconds)
		{
			foreach (var record in run.Server.Design["initialization"]["timeForActions"].Where(r => (string)r["actor"] == actor && (string)r["action"] == action && (int)r["id"] == id))
			{
				record["time"] = seconds;
			}
		}

		/// <summary>The count of id at level 1 in the server's list of owned units of that name.</summary>
		public static int Owned(this StartRun run, string list, int id)
		{
			lock (run.Server)
			{
				var entry = run.Server.Player["location"]["units"]["owned"][list].FirstOrDefault(u => (int)u["id"] == id);
				return entry == null ? 0 : (int)entry["count"];
			}
		}
	}
}
