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
