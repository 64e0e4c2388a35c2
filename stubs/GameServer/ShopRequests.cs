// Stand-in for the game's server (see Server.cs): the requests of the gem shop and offers, timed quests, competitions,
// the daily reward and the captain's chest, news, settings, notifications and the offline campaign's missions. Billing is answered unpaid: no store
// can be asked here whether a receipt was paid, so every store purchase is refused (FailSignature).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// PurchaseStatus in src/Types/PurchaseStatus.cs.
		private const int PurchaseFailSignature = 3;

		private const int ResourceGems = 1;

		/// <summary>When the player's started quests were started, by quest id.</summary>
		private readonly System.Collections.Generic.Dictionary<int, DateTime> _questStarts = new System.Collections.Generic.Dictionary<int, DateTime>();

		/// <summary>Pushed after the user's info: the state the client keeps of the shop, quests, gifts and news.</summary>
		[Request("initUserInfo")]
		private void SendShopUserState(Session session, JToken args)
		{
			session.Send("userOffers", Player["offers"]);
			session.Send("timeQuests", TimeQuests());
			session.Send("gameBonuses", Player["gameBonuses"]);
			session.Send("connectionSeries", Player["connectionSeries"]);
			session.Send("luckyChest", new JObject { { "remainingTime", LuckyChestRemainingTime() } });
			session.Send("unreadNews", new JObject { { "count", ((JArray)Player["news"]).Count(news => !(bool)news["isRead"]) } });
		}

		/// <summary>Adds items to the player's location items, as the client adds them on its side.</summary>
		private void AddItems(JToken items)
		{
			foreach (var item in items)
			{
				AddItem((int)item["id"], (int)item["level"], (int)item["count"]);
			}
		}

		[Request("getOffers")]
		private void GetOffers(Session session, JToken args)
		{
			session.Send("userOffers", Player["offers"]);
		}

		/// <summary>A timed offer is reserved while the player holds it; a base lot needs no reservation.</summary>
		[Request("reserveOffer")]
		private void ReserveOffer(Session session, JToken args)
		{
			var id = (int)args["id"];
			if (!Player["offers"]["offers"].Any(offer => (int)offer["lotId"] == id && (int)offer["remainingTime"] > 0))
			{
				session.SendError("reserveOffer", "no offer " + id);
				return;
			}
			session.Send("confirmationReserveOffer", new JObject { { "id", id } });
		}

		[Request("androidPurchase")]
		private void AndroidPurchase(Session session, JToken args)
		{
			session.Send("purchasesProcessed", new JObject
			{
				{ "purchases", new JArray { new JObject { { "orderId", args["receipt"] ?? "" }, { "lotId", 0 }, { "purchaseStatus", PurchaseFailSignature } } } },
			});
		}

		[Request("getNotTrackedPurchases")]
		private void GetNotTrackedPurchases(Session session, JToken args)
		{
			session.Send("notTrackedPurchases", new JObject { { "purchases", new JArray(Player["purchases"].Where(purchase => !(bool)purchase["tracked"])) } });
		}

		[Request("purchasesTracked")]
		private void PurchasesTracked(Session session, JToken args)
		{
			foreach (var purchase in Player["purchases"].Where(purchase => args["objectIds"].Any(id => (int)id == (int)purchase["objectId"])))
			{
				purchase["tracked"] = true;
			}
		}

		/// <summary>The player's timed quests, each with the seconds it has left (-1 not started, 0 finished).</summary>
		private JObject TimeQuests()
		{
			var quests = (JObject)Player["timeQuests"].DeepClone();
			foreach (var quest in quests["quests"])
			{
				DateTime start;
				if (_questStarts.TryGetValue((int)quest["id"], out start))
				{
					quest["remainingTime"] = Math.Max(0, QuestTime(quest) - (int)(DateTime.UtcNow - start).TotalSeconds);
				}
			}
			return quests;
		}

		/// <summary>The quest's duration: the design's TimeQuest Lifetime for its id and level.</summary>
		private int QuestTime(JToken quest)
		{
			var time = Design["initialization"]["timeForActions"].FirstOrDefault(record => (string)record["actor"] == "TimeQuest" && (string)record["action"] == "Lifetime"
				&& (int)record["id"] == (int)quest["id"] && (int)record["level"] == (int)quest["level"]);
			return time == null ? 0 : (int)time["time"];
		}

		private JToken FindQuest(JToken args)
		{
			return Player["timeQuests"]["quests"].FirstOrDefault(quest => (int)quest["id"] == (int)args["id"]);
		}

		[Request("getTimeQuests")]
		private void GetTimeQuests(Session session, JToken args)
		{
			session.Send("timeQuests", TimeQuests());
		}

		[Request("timeQuestStart")]
		private void TimeQuestStart(Session session, JToken args)
		{
			var quest = FindQuest(args);
			if (quest == null || _questStarts.ContainsKey((int)quest["id"]))
			{
				session.SendError("timeQuestStart", "quest " + args["id"] + " cannot start");
				return;
			}
			_questStarts[(int)quest["id"]] = DateTime.UtcNow;
			session.Send("timeQuests", TimeQuests());
		}

		// GameObjectType.TimeQuest as the client sends it (src/Pirates/Types).
		private const int TimeQuestType = 14;

		/// <summary>A speed-up item used on a started quest: one item taken, the quest's start moved back by its param seconds.</summary>
		[Request("accelerationProcess")]
		private void QuestAccelerationProcess(Session session, JToken args)
		{
			var quest = (int)args["objectType"] == TimeQuestType ? FindQuest(args) : null;
			if (quest == null || !_questStarts.ContainsKey((int)quest["id"]))
			{
				return;
			}
			var record = TakeSpeedUp(session, args["item"]);
			if (record == null)
			{
				return;
			}
			_questStarts[(int)quest["id"]] = _questStarts[(int)quest["id"]].AddSeconds(-(int)record["param"]);
		}

		/// <summary>The rewards of a finished quest go to the player, and the quest leaves the list.</summary>
		[Request("timeQuestTakeRewards")]
		private void TimeQuestTakeRewards(Session session, JToken args)
		{
			var quest = FindQuest(args);
			DateTime start;
			if (quest == null || !_questStarts.TryGetValue((int)quest["id"], out start) || (DateTime.UtcNow - start).TotalSeconds < QuestTime(quest))
			{
				session.SendError("timeQuestTakeRewards", "quest " + args["id"] + " is not finished");
				return;
			}
			_questStarts.Remove((int)quest["id"]);
			AddItems(quest["items"]);
			quest.Remove();
			session.Send("timeQuests", TimeQuests());
		}

		[Request("competitionsGet")]
		private void CompetitionsGet(Session session, JToken args)
		{
			var items = new JArray();
			foreach (var competition in Player["competitions"])
			{
				var item = (JObject)competition.DeepClone();
				item["now"] = Now;
				items.Add(item);
			}
			session.Send("competitions", new JObject { { "items", items } });
		}

		/// <summary>The day's gems of the connection series (days past the last use the last day's), once a day.</summary>
		[Request("connectionSeriesTakeRewards")]
		private void ConnectionSeriesTakeRewards(Session session, JToken args)
		{
			var series = Player["connectionSeries"];
			if ((bool)series["rewardClaimed"])
			{
				session.SendError("connectionSeriesTakeRewards", "reward already taken");
				return;
			}
			var days = Design["initialization"]["connectionSeries"];
			var day = days.FirstOrDefault(d => (int)d["day"] == Math.Min((int)series["day"], days.Max(d2 => (int)d2["day"])));
			series["rewardClaimed"] = true;
			AddItems(new JArray { new JObject { { "id", ResourceGems }, { "level", 1 }, { "count", (int)day["crystals"] } } });
			session.Send("connectionSeries", series);
		}

		private int LuckyChestRemainingTime()
		{
			return Math.Max(0, (int)Math.Ceiling(((double)Player["luckyChest"]["openAt"] - Now) * 24 * 60 * 60));
		}

		/// <summary>The captain's chest opens when its time has come: its items go to the player, and the next one waits respawn seconds.</summary>
		[Request("openLuckyChest")]
		private void OpenLuckyChest(Session session, JToken args)
		{
			var chest = Player["luckyChest"];
			if (LuckyChestRemainingTime() > 0)
			{
				session.SendError("openLuckyChest", "the chest is not ready");
				return;
			}
			AddItems(chest["items"]);
			chest["openAt"] = Now + (int)chest["respawn"] / (24.0 * 60 * 60);
			session.Send("luckyChestRewards", new JObject { { "items", chest["items"] }, { "units", chest["units"] } });
			session.Send("luckyChest", new JObject { { "remainingTime", LuckyChestRemainingTime() } });
		}

		[Request("getNews")]
		private void GetNews(Session session, JToken args)
		{
			session.Send("news", new JObject { { "news", Player["news"] } });
		}

		[Request("readNews")]
		private void ReadNews(Session session, JToken args)
		{
			foreach (var news in Player["news"].Where(news => (int)news["id"] == (int)args["id"]))
			{
				news["isRead"] = true;
			}
			session.Send("unreadNews", new JObject { { "count", Player["news"].Count(news => !(bool)news["isRead"]) } });
		}

		/// <summary>The offline campaign's missions the player has played, with their best stars.</summary>
		[Request("getSingleMissions")]
		private void GetSingleMissions(Session session, JToken args)
		{
			session.Send("singleMissions", new JObject { { "missions", Player["singleMissions"] } });
		}

		/// <summary>Missions completed offline: each keeps its best stars.</summary>
		[Request("updateSingleMissions")]
		private void UpdateSingleMissions(Session session, JToken args)
		{
			var missions = (JArray)Player["singleMissions"];
			foreach (var completed in args["missions"])
			{
				var mission = missions.FirstOrDefault(m => (int)m["id"] == (int)completed["id"]);
				if (mission == null)
				{
					missions.Add(new JObject { { "id", completed["id"] }, { "stars", completed["stars"] } });
				}
				else if ((int)completed["stars"] > (int)mission["stars"])
				{
					mission["stars"] = completed["stars"];
				}
			}
			session.Send("singleMissions", new JObject { { "missions", missions } });
		}

		/// <summary>The player's settings, given back in the user's info at the next sign-in.</summary>
		[Request("settings")]
		private void Settings(Session session, JToken args)
		{
			var settings = (JObject)Player["userInfo"]["settings"];
			foreach (var property in ((JObject)args).Properties().Where(property => settings.ContainsKey(property.Name)))
			{
				settings[property.Name] = property.Value;
			}
		}

		/// <summary>The device's push notification id, kept with the player.</summary>
		[Request("notificationId")]
		private void NotificationId(Session session, JToken args)
		{
			Player["userInfo"]["notificationId"] = args["id"];
		}
	}
}
