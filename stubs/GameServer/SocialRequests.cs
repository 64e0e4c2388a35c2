// Stand-in for the game's server (see Server.cs): the requests of mail, friends, chat, clans, the profile and the top.
// The player's mail, friends and the other players and clans it meets are kept in player.json ("mail", "friends",
// "others", "clans").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private JObject Mail
		{
			get { return (JObject)Player["mail"]; }
		}

		/// <summary>The mailbox as the client reads it after sign-in: reports (without their details), dialogues, system mail.</summary>
		[Request("initUserInfo")]
		private void PushMail(Session session, JToken args)
		{
			var reports = new JArray(Mail["reports"].Select(report =>
			{
				var item = (JObject)report.DeepClone();
				item.Remove("details");
				return item;
			}));
			session.Send("mailReports", new JObject { { "items", reports } });
			session.Send("mailDialogues", new JObject { { "items", new JArray(Mail["dialogues"].Select(d => d.DeepClone())) } });
			session.Send("mailSystemMessages", new JObject { { "items", Mail["system"] } });
			session.Send("chatMessages", new JObject { { "channel", 0 }, { "items", Player["chat"]["common"] } });
			if (MyClan != null)
			{
				SendUserClanInfo(session);
			}
		}

		private static JToken FindById(JToken list, long id)
		{
			return list.FirstOrDefault(item => (long)item["id"] == id);
		}

		private static void ForEachId(JToken args, Action<long> action)
		{
			foreach (var id in args["objectIds"])
			{
				action((long)id);
			}
		}

		[Request("mailGetReport")]
		private void MailGetReport(Session session, JToken args)
		{
			var report = FindById(Mail["reports"], (long)args["id"]);
			if (report == null)
			{
				session.SendError("mailReport", "no report " + args["id"]);
				return;
			}
			session.Send("mailReport", report);
		}

		[Request("mailReadReports")]
		private void MailReadReports(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["reports"], id));
		}

		[Request("mailDeleteReports")]
		private void MailDeleteReports(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["reports"], id));
		}

		[Request("mailReadSystemMessages")]
		private void MailReadSystemMessages(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["system"], id));
		}

		[Request("mailDeleteSystemMessages")]
		private void MailDeleteSystemMessages(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["system"], id));
		}

		[Request("mailReadDialogues")]
		private void MailReadDialogues(Session session, JToken args)
		{
			ForEachId(args, id => MarkRead(Mail["dialogues"], id));
		}

		[Request("mailDeleteDialogues")]
		private void MailDeleteDialogues(Session session, JToken args)
		{
			ForEachId(args, id => Remove(Mail["dialogues"], id));
		}

		/// <summary>The other players the player meets (player.json "others"), as ShortPlayerInfo.</summary>
		private JObject Other(int id)
		{
			return (JObject)Player["others"].FirstOrDefault(other => (int)other["id"] == id);
		}

		private JObject Me
		{
			get
			{
				var info = Player["userInfo"];
				return new JObject { { "id", info["id"] }, { "name", info["name"] }, { "level", info["level"] }, { "rating", 0 }, { "status", 0 }, { "icon", info["icon"] }, { "premiumId", 0 } };
			}
		}

		private JArray DialogueMessages(long dialogueId)
		{
			var all = (JObject)Mail["dialogueMessages"];
			var key = dialogueId.ToString();
			if (all[key] == null)
			{
				all[key] = new JArray();
			}
			return (JArray)all[key];
		}

		[Request("mailGetDialogue")]
		private void MailGetDialogue(Session session, JToken args)
		{
			var dialogue = FindById(Mail["dialogues"], (long)args["id"]);
			if (dialogue == null)
			{
				session.SendError("mailDialogueMessages", "no dialogue " + args["id"]);
				return;
			}
			session.Send("mailDialogueMessages", new JObject { { "talker", dialogue["talker"] }, { "messages", DialogueMessages((long)dialogue["id"]) } });
		}

		/// <summary>A message to a player (id is the talker's): the dialogue with that player gets it, or a new one is begun.</summary>
		[Request("mailSendMessage")]
		private void MailSendMessage(Session session, JToken args)
		{
			var talker = Other((int)args["id"]);
			if (talker == null)
			{
				session.SendError("mailDialogueMessage", "no player " + args["id"]);
				return;
			}
			var dialogue = Mail["dialogues"].FirstOrDefault(d => (int)d["talker"]["id"] == (int)talker["id"]);
			if (dialogue == null)
			{
				dialogue = new JObject { { "id", Mail["dialogues"].Select(d => (long)d["id"]).DefaultIfEmpty(0).Max() + 1 }, { "talker", talker } };
				((JArray)Mail["dialogues"]).Add(dialogue);
			}
			dialogue["time"] = 0;
			dialogue["text"] = args["text"];
			dialogue["isRead"] = true;
			var messages = DialogueMessages((long)dialogue["id"]);
			var message = new JObject
			{
				{ "time", 0 },
				{ "text", args["text"] },
				{ "dialogueId", dialogue["id"] },
				{ "messageId", messages.Select(m => (int)m["messageId"]).DefaultIfEmpty(0).Max() + 1 },
				{ "from", PlayerId },
			};
			messages.Add(message);
			session.Send("mailDialogueMessage", new JObject { { "talker", talker }, { "message", message } });
		}

		/// <summary>A world chat message: every connected player gets it.</summary>
		[Request("sendChatMessage")]
		private void SendChatMessage(Session session, JToken args)
		{
			var messages = (JArray)Player["chat"]["common"];
			var message = new JObject
			{
				{ "id", messages.Select(m => (int)m["id"]).DefaultIfEmpty(0).Max() + 1 },
				{ "text", args["text"] },
				{ "time", 0 },
				{ "sender", Me },
			};
			messages.Add(message);
			Push("chatMessage", message);
		}

		// Clan member ranks (Types/ClanMemberStatus.cs) and join types (ClanType.cs).
		private const int ClanMember = 1;
		private const int ClanLeader = 4;
		private const int ClanOpen = 0;

		private JArray Clans
		{
			get { return (JArray)Player["clans"]; }
		}

		/// <summary>The clan the player is a member of, or null.</summary>
		private JObject MyClan
		{
			get { return (JObject)Clans.FirstOrDefault(clan => clan["members"].Any(member => (int)member["id"] == PlayerId)); }
		}

		private JObject Clan(int id)
		{
			return (JObject)Clans.FirstOrDefault(clan => (int)clan["id"] == id);
		}

		private static JObject Member(JToken clan, int userId)
		{
			return (JObject)clan["members"].FirstOrDefault(member => (int)member["id"] == userId);
		}

		/// <summary>The clan as ClanSummary (Records/Initialization/ClanSummary.cs): its wall and requests stay here.</summary>
		private static JObject ClanSummary(JToken clan)
		{
			var summary = (JObject)clan.DeepClone();
			summary.Remove("wall");
			summary.Remove("requests");
			return summary;
		}

		/// <summary>The player's clan as UserClanInfoSummary; no clan is the empty summary.</summary>
		private void SendUserClanInfo(Session session)
		{
			var clan = MyClan;
			var info = new JObject { { "id", 0 }, { "name", "" }, { "icon", "" }, { "status", 0 }, { "joinTime", 0 }, { "clanUserRating", 0 } };
			if (clan != null)
			{
				var me = Member(clan, PlayerId);
				info["id"] = clan["id"];
				info["name"] = clan["name"];
				info["icon"] = clan["icon"];
				info["status"] = me["status"];
				info["clanUserRating"] = me["rating"];
			}
			session.Send("userClanInfo", info);
		}

		private JObject NewMember(int status)
		{
			var info = Player["userInfo"];
			return new JObject
			{
				{ "id", PlayerId }, { "name", info["name"] }, { "icon", info["icon"] }, { "status", status }, { "level", info["level"] },
				{ "rating", 0 }, { "isOnline", true }, { "lastOnline", 0 }, { "coords", Player["location"]["coords"] },
			};
		}

		[Request("clanInfo")]
		private void ClanInfo(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan == null)
			{
				session.SendError("clanInfo", "no clan " + args["id"]);
				return;
			}
			session.Send("clanInfo", ClanSummary(clan));
		}

		/// <summary>A new clan led by the player; an empty or taken name is refused, else the price is taken.</summary>
		[Request("clanCreate")]
		private void ClanCreate(Session session, JToken args)
		{
			var name = ((string)args["name"] ?? "").Trim();
			if (name.Length == 0)
			{
				session.SendError("clanCreate", "err_clan_name");
				return;
			}
			if (Clans.Any(clan => string.Equals((string)clan["name"], name, StringComparison.OrdinalIgnoreCase)))
			{
				session.SendError("clanCreate", "err_clan_name_exists");
				return;
			}
			if (MyClan != null)
			{
				session.SendError("clanCreate", "err_clan_already");
				return;
			}
			var price = Designation("clan_create_item_count");
			var item = Player["location"]["items"].First(i => (int)i["id"] == Designation("clan_create_item_id"));
			item["count"] = (int)item["count"] - price;
			var created = new JObject
			{
				{ "id", Clans.Select(clan => (int)clan["id"]).DefaultIfEmpty(0).Max() + 1 },
				{ "name", name }, { "description", args["description"] }, { "icon", args["icon"] }, { "rating", 0 },
				{ "type", args["joinType"] }, { "region", args["region"] }, { "requiredRating", args["requiredRating"] }, { "serverId", 1 },
				{ "members", new JArray(NewMember(ClanLeader)) }, { "wall", new JArray() }, { "requests", new JArray() },
			};
			Clans.Add(created);
			session.Send("clanCreate", new JObject());
			SendUserClanInfo(session);
		}

		private int Designation(string key)
		{
			return int.Parse((string)Design["initialization"]["designations"].First(d => (string)d["key"] == key)["value"]);
		}

		[Request("clansSearch")]
		private void ClansSearch(Session session, JToken args)
		{
			var text = ((string)args["text"] ?? "").Trim();
			var found = Clans.Where(clan => ((string)clan["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).Select(clan => new JObject
			{
				{ "id", clan["id"] }, { "name", clan["name"] }, { "type", clan["type"] }, { "region", clan["region"] },
				{ "icon", clan["icon"] }, { "rating", clan["rating"] }, { "membersCount", clan["members"].Count() },
			});
			session.Send("clans", new JObject { { "items", new JArray(found) } });
		}

		/// <summary>Joining an open clan; a clan of another join type is refused (its players are asked instead).</summary>
		[Request("clanJoin")]
		private void ClanJoin(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan == null || (int)clan["type"] != ClanOpen || MyClan != null)
			{
				session.SendError("clanJoin", "clan_request_error_close");
				return;
			}
			((JArray)clan["members"]).Add(NewMember(ClanMember));
			SendUserClanInfo(session);
		}

		[Request("clanJoinRequest")]
		private void ClanJoinRequest(Session session, JToken args)
		{
			var clan = Clan((int)args["id"]);
			if (clan != null && !clan["requests"].Any(r => (int)r == PlayerId))
			{
				((JArray)clan["requests"]).Add(PlayerId);
			}
		}

		[Request("clanLeave")]
		private void ClanLeave(Session session, JToken args)
		{
			var clan = MyClan;
			if (clan != null)
			{
				Member(clan, PlayerId).Remove();
				if (!clan["members"].Any())
				{
					clan.Remove();
				}
			}
		}

		[Request("clanPromoteUser")]
		private void ClanPromoteUser(Session session, JToken args)
		{
			ChangeMemberStatus(session, (int)args["userId"], 1);
		}

		[Request("clanDemoteUser")]
		private void ClanDemoteUser(Session session, JToken args)
		{
			ChangeMemberStatus(session, (int)args["userId"], -1);
		}

		/// <summary>A rank moved by one, only below the player's own rank and not under member.</summary>
		private void ChangeMemberStatus(Session session, int userId, int step)
		{
			var clan = MyClan;
			var member = clan == null ? null : Member(clan, userId);
			var status = member == null ? 0 : (int)member["status"] + step;
			if (member == null || status < ClanMember || status >= (int)Member(clan, PlayerId)["status"])
			{
				session.SendError("clanUpdateMemberStatus", "err_clan_promote");
				return;
			}
			member["status"] = status;
			session.Send("clanInfo", ClanSummary(clan));
		}

		[Request("clanKickUser")]
		private void ClanKickUser(Session session, JToken args)
		{
			var clan = MyClan;
			var member = clan == null ? null : Member(clan, (int)args["userId"]);
			if (member == null || (int)member["status"] >= (int)Member(clan, PlayerId)["status"])
			{
				session.SendError("clanExcludeMember", "err_clan_exclude");
				return;
			}
			member.Remove();
			session.Send("clanExcludeMember", new JObject { { "id", args["userId"] } });
			session.Send("clanInfo", ClanSummary(clan));
		}

		[Request("clanUpdate")]
		private void ClanUpdate(Session session, JToken args)
		{
			var clan = MyClan;
			if (clan == null)
			{
				session.SendError("clanUpdate", "no clan");
				return;
			}
			clan["description"] = args["description"];
			clan["type"] = args["joinType"];
			clan["region"] = args["region"];
			clan["requiredRating"] = args["requiredRating"];
			session.Send("clanUpdate", new JObject { { "joinType", clan["type"] }, { "requiredRating", clan["requiredRating"] }, { "region", clan["region"] }, { "description", clan["description"] } });
		}

		private static void MarkRead(JToken list, long id)
		{
			var item = FindById(list, id);
			if (item != null)
			{
				item["isRead"] = true;
			}
		}

		private static void Remove(JToken list, long id)
		{
			var item = FindById(list, id);
			if (item != null)
			{
				item.Remove();
			}
		}
	}
}
