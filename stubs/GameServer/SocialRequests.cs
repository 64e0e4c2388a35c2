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
