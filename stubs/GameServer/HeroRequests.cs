// Stand-in for the game's server (see Server.cs): the hero's requests (skills, name and look, presets, equipment,
// runes, combining, craft), the items that are applied (boosts, shield, hero experience / energy / health, VIP
// points) and the gold VIP status. The client changes its own state first and sends the request; the stand-in keeps
// the same change in the player's state, and answers where the client waits for the server's word.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private int _nextObjectId = 1000;

		private JObject HeroInfo
		{
			get { return (JObject)BaseLocation["heroInfo"]; }
		}

		private JObject HeroInventory
		{
			get { return (JObject)BaseLocation["heroInventory"]; }
		}

		private JObject DesignItem(int id, int level)
		{
			return Design["initialization"]["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id && (int)i["level"] == level);
		}

		private JObject OwnedItem(int id, int level)
		{
			return BaseLocation["items"].Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id && (int)i["level"] == level);
		}

		/// <summary>Takes count of an item from the player's items; false (nothing taken) when fewer are owned.</summary>
		private bool TakeItem(int id, int level, int count)
		{
			var owned = OwnedItem(id, level);
			if (owned == null || (int)owned["count"] < count)
			{
				return false;
			}
			owned["count"] = (int)owned["count"] - count;
			if ((int)owned["count"] == 0)
			{
				owned.Remove();
			}
			return true;
		}

		/// <summary>The hero unit's record for a level (design `units`).</summary>
		private JToken HeroLevel(int level)
		{
			var unit = Design["initialization"]["units"].FirstOrDefault(u => (int)u["id"] == (int)HeroInfo["unitId"]);
			var levels = unit == null ? null : (JArray)unit["levels"];
			return levels == null || level < 0 || level >= levels.Count ? null : levels[level];
		}

		// ---- skills: the hero's cards (location `cards`); skills are the SKILL / MONSTER cards of the research tree

		[Request("upgradeSkill")]
		private void UpgradeSkill(Session session, JToken args)
		{
			var cards = (JArray)BaseLocation["cards"];
			var card = cards.FirstOrDefault(c => (int)c["id"] == (int)args["id"]);
			if (card == null)
			{
				cards.Add(new JObject { { "id", args["id"] }, { "level", args["level"] } });
				return;
			}
			card["level"] = args["level"];
		}

		[Request("resetSkills")]
		private void ResetSkills(Session session, JToken args)
		{
			var skills = Design["initialization"]["researchTree"]
				.Where(r => (bool)r["isCard"] && ((string)r["type"] == "SKILL" || (string)r["type"] == "MONSTER"))
				.Select(r => (int)r["id"]).ToList();
			foreach (var card in BaseLocation["cards"].Where(c => skills.Contains((int)c["id"])).ToList())
			{
				card["level"] = 0;
			}
			// The client uses one reset item of its own with the reset (ThingsManager.UseItem sends nothing for it).
			var item = BaseLocation["items"].FirstOrDefault(i => (string)DesignItem((int)i["id"], (int)i["level"])?["actionType"] == "ResetSkills");
			if (item != null)
			{
				TakeItem((int)item["id"], (int)item["level"], 1);
			}
		}

		// ---- name, look, presets, home building

		[Request("heroChangeName")]
		private void HeroChangeName(Session session, JToken args)
		{
			var item = args["item"] as JObject;
			if (item != null && (int)item["count"] > 0 && !TakeItem((int)item["id"], (int)item["level"], (int)item["count"]))
			{
				session.SendError("changeName", "not enough items");
				return;
			}
			HeroInfo["name"] = args["name"];
			session.Send("changeName", new JObject { { "type", "HeroName" }, { "currentName", args["name"] } });
		}

		[Request("heroChangeUnit")]
		private void HeroChangeUnit(Session session, JToken args)
		{
			var item = args["item"] as JObject;
			if (item != null && (int)item["count"] > 0 && !TakeItem((int)item["id"], (int)item["level"], (int)item["count"]))
			{
				session.SendError("heroInfo", "not enough items");
				return;
			}
			HeroInfo["unitId"] = args["unitId"];
			session.Send("heroInfo", HeroInfo);
		}

		[Request("activatePreset")]
		private void ActivatePreset(Session session, JToken args)
		{
			HeroInfo["activePreset"] = args["preset"];
		}

		[Request("heroChangeBuilding")]
		private void HeroChangeBuilding(Session session, JToken args)
		{
			HeroInfo["buildingId"] = args["buildingId"];
		}

		// ---- equipment (heroInventory `equipment`: a slot's item per preset), runes (`composite`), combining

		private JObject EquipmentSlot(int slot)
		{
			var equipment = (JArray)HeroInventory["equipment"];
			var found = equipment.Cast<JObject>().FirstOrDefault(e => (int)e["slot"] == slot);
			if (found == null)
			{
				found = new JObject { { "slot", slot }, { "presets", new JArray() } };
				equipment.Add(found);
			}
			return found;
		}

		[Request("equipItem")]
		private void EquipItem(Session session, JToken args)
		{
			var presets = (JArray)EquipmentSlot((int)args["slot"])["presets"];
			var preset = presets.FirstOrDefault(p => (int)p["preset"] == (int)args["preset"]);
			if (preset == null)
			{
				presets.Add(new JObject { { "preset", args["preset"] }, { "objectId", args["objectId"] } });
				return;
			}
			preset["objectId"] = args["objectId"];
		}

		[Request("unequipItem")]
		private void UnequipItem(Session session, JToken args)
		{
			var presets = (JArray)EquipmentSlot((int)args["slot"])["presets"];
			foreach (var preset in presets.Where(p => (int)p["preset"] == (int)args["preset"] && (int)p["objectId"] == (int)args["objectId"]).ToList())
			{
				preset.Remove();
			}
		}

		[Request("insertRune")]
		private void InsertRune(Session session, JToken args)
		{
			var rune = args["item"];
			if (!TakeItem((int)rune["id"], (int)rune["level"], 1))
			{
				session.SendError("insertRune", "no such rune");
				return;
			}
			((JArray)HeroInventory["composite"]).Add(new JObject
			{
				{ "objectId", args["objectId"] }, { "orderId", args["orderId"] }, { "id", rune["id"] }, { "level", rune["level"] }, { "count", 1 },
			});
		}

		/// <summary>Takes the rune out of its cell; with a used item (an extractor) the rune goes back to the player's items.</summary>
		[Request("extractRune")]
		private void ExtractRune(Session session, JToken args)
		{
			var composite = (JArray)HeroInventory["composite"];
			var cell = composite.FirstOrDefault(c => (int)c["objectId"] == (int)args["objectId"] && (int)c["orderId"] == (int)args["orderId"]);
			if (cell == null)
			{
				session.SendError("extractRune", "no rune there");
				return;
			}
			var used = args["usedItem"];
			if (used != null && used.Type == JTokenType.Object)
			{
				if (!TakeItem((int)used["id"], (int)used["level"], 1))
				{
					session.SendError("extractRune", "not enough items");
					return;
				}
				AddItem((int)cell["id"], (int)cell["level"], 1);
			}
			cell.Remove();
		}

		/// <summary>
		/// Makes count items of the next level from the level below, as the client's CombineObjectsConfigurator counts
		/// them: level L takes L + 1 items a piece.
		/// </summary>
		[Request("combineItems")]
		private void CombineItems(Session session, JToken args)
		{
			var item = args["item"];
			int id = (int)item["id"], level = (int)item["level"] - 1, count = (int)item["count"];
			if (!TakeItem(id, level, (level + 1) * count))
			{
				session.SendError("combineItems", "not enough items");
				return;
			}
			AddItem(id, level + 1, count);
		}

		// ---- craft at the smithy: the materials are taken; an instant craft takes the gems of its instant requirement
		// (its materials are the slots') and gives the hero's item at once

		[Request("craft")]
		private void Craft(Session session, JToken args)
		{
			var items = (JArray)args["items"];
			var price = DesignRecord("requirements", "HeroItem", "Produce", (int)args["id"], 0, true);
			if (items.Any(i => OwnedItem((int)i["id"], (int)i["level"]) == null || (int)OwnedItem((int)i["id"], (int)i["level"])["count"] < (int)i["count"])
				|| (bool)args["instant"] && price != null && !Spend(new JObject { { "items", new JArray(price["items"].Where(i => (int)i["id"] == ResourceGems)) } }, 1))
			{
				session.SendError("craft", "not enough items");
				return;
			}
			foreach (var i in items)
			{
				TakeItem((int)i["id"], (int)i["level"], (int)i["count"]);
			}
			var made = new JObject { { "id", args["id"] }, { "level", 1 }, { "objectId", _nextObjectId++ } };
			((JArray)HeroInventory["inventory"]).Add(made);
			if ((bool)args["instant"])
			{
				session.Send("addHeroInventoryItem", made);
			}
		}

		// ---- applying an item: one is taken, then its effect by its design record's actionType

		[Request("applyItem")]
		private void ApplyItem(Session session, JToken args)
		{
			int id = (int)args["item"]["id"], level = (int)args["item"]["level"];
			var record = DesignItem(id, level);
			if (record == null || !TakeItem(id, level, 1))
			{
				session.SendError("applyItem", "no such item");
				return;
			}
			var param = (int)record["param"];
			switch ((string)record["actionType"])
			{
				case "HeroExp":
					HeroInfo["experience"] = (long)HeroInfo["experience"] + param;
					for (var next = HeroLevel((int)HeroInfo["level"] + 1); next != null && (long)HeroInfo["experience"] >= (long)next["experience"]; next = HeroLevel((int)HeroInfo["level"] + 1))
					{
						HeroInfo["level"] = (int)HeroInfo["level"] + 1;
					}
					session.Send("heroInfo", HeroInfo);
					break;
				case "HeroEnergy":
					HeroInfo["energy"] = (float)HeroInfo["energy"] + param;
					session.Send("heroInfo", HeroInfo);
					break;
				case "HeroHP":
					HeroInfo["hp"] = Math.Min((float)HeroInfo["hp"] + param, (float)HeroLevel((int)HeroInfo["level"])["hitpoints"]);
					session.Send("heroInfo", HeroInfo);
					break;
				case "PremiumPoints":
					Premium["points"] = (int)Premium["points"] + param;
					session.Send("premium", Premium);
					break;
				case "Boost":
				case "Shield":
					// Active as the location holds it: the item, and its Lifetime action with the time left.
					((JArray)BaseLocation["activeItems"]).Add(new JObject { { "id", id }, { "level", level }, { "totalTime", record["lifeTime"] } });
					((JArray)BaseLocation["actions"]).Add(new JObject
					{
						{ "objectType", "Item" }, { "actionType", "Lifetime" }, { "objectId", id }, { "param", level }, { "remainingTime", record["lifeTime"] }, { "isMain", true }, { "active", true },
					});
					break;
				case "AddCrates":
					// A resource pack: what its design record holds, as the client adds it itself.
					foreach (var content in record["items"])
					{
						AddItem((int)content["id"], (int)content["level"], (int)content["count"]);
					}
					break;
			}
		}

		// ---- VIP (the player's `premium`): gold status bought with gems, at the price of the Premium/Buy requirement

		private JObject Premium
		{
			get { return (JObject)Player["premium"]; }
		}

		[Request("buyGoldPremium")]
		private void BuyGoldPremium(Session session, JToken args)
		{
			if (!Spend(DesignRecord("requirements", "Premium", "Buy", 0, 0), 1))
			{
				session.SendError("premium", "not enough gems");
				return;
			}
			Premium["type"] = "Gold";
			session.Send("premium", Premium);
		}
	}
}
