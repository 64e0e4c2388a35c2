// Stand-in for the game's support service (see Server.cs): a plain HTTP listener on 127.0.0.1 that answers the pages
// src/SupportManager.cs asks for (setMessageList.php, getMessageList.php, getMessage.php, setMessage.php,
// unReadTiketCount.php, readTicket.php, estimateMessage.php) from the player's tickets kept in memory. Nobody answers
// a ticket here: only the player's own messages are in it. The design's supportServerUrl is set to its address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		private readonly JArray _tickets = new JArray();
		private TcpListener _supportListener;

		/// <summary>Listens for the support pages on a free loopback port and points the design's supportServerUrl at it.</summary>
		private void StartSupport()
		{
			_supportListener = new TcpListener(IPAddress.Loopback, 0);
			_supportListener.Start();
			var listener = _supportListener;
			Design["initialization"]["supportServerUrl"] = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			new Thread(() => SupportLoop(listener)) { IsBackground = true, Name = "GameServer support" }.Start();
		}

		private void StopSupport()
		{
			if (_supportListener != null)
			{
				_supportListener.Stop();
				_supportListener = null;
			}
		}

		private void SupportLoop(TcpListener listener)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}

				using (client)
				using (var stream = client.GetStream())
				{
					var reader = new StreamReader(stream, Encoding.ASCII);
					var requestLine = reader.ReadLine() ?? string.Empty;
					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}

					var target = requestLine.Split(' ').Skip(1).FirstOrDefault() ?? "/";
					var uri = new Uri(new Uri("http://127.0.0.1/"), target);
					JObject reply;
					lock (_sync)
					{
						reply = SupportPage(uri.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(uri.Query));
					}
					WriteLog("support " + uri.AbsolutePath);

					var body = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
					var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
			}
		}

		private static JObject Status(string key)
		{
			return new JObject { { key, new JObject { { "status", 1 } } } };
		}

		private JObject SupportPage(string page, System.Collections.Specialized.NameValueCollection query)
		{
			var now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var ticket = _tickets.FirstOrDefault(t => (string)t["id"] == query["id"]);
			switch (page)
			{
				case "setMessageList.php":
					var id = _tickets.Count + 1;
					_tickets.Add(new JObject
					{
						{ "id", id }, { "title", query["title"] }, { "state", "open" }, { "type", query["type_id"] }, { "count", 1 },
						{ "viewer_id", query["viewer_id"] }, { "createTime", now }, { "firstName", query["firstName"] }, { "lastName", query["lastName"] },
						{ "social_id", 0 }, { "stars", 0 },
						{ "messages", new JArray { Message(1, query["message"], now) } },
					});
					return Status("setMessageList");
				case "getMessageList.php":
					var list = new JArray();
					foreach (var t in _tickets)
					{
						var item = (JObject)t.DeepClone();
						item.Remove("messages");
						list.Add(item);
					}
					return new JObject { { "status", 1 }, { "messageList", list } };
				case "getMessage.php":
					return ticket == null ? Error("support_no_ticket") : new JObject { { "status", 1 }, { "messages", ticket["messages"] } };
				case "setMessage.php":
					if (ticket == null)
					{
						return Error("support_no_ticket");
					}
					var messages = (JArray)ticket["messages"];
					messages.Add(Message(messages.Count + 1, query["message"], now));
					ticket["count"] = messages.Count;
					return Status("setMessage");
				case "unReadTiketCount.php":
					return new JObject { { "unReadTiketCount", new JObject { { "status", 1 }, { "count", 0 } } } };
				case "readTicket.php":
					return Status("readTicket");
				case "estimateMessage.php":
					return Status("estimateMessage");
			}
			return Error("support_unknown_page");
		}

		private static JObject Message(int id, string text, int time)
		{
			return new JObject { { "id", id }, { "from", "user" }, { "time", time }, { "message", text }, { "type", "message" }, { "estimate", 0 } };
		}

		private static JObject Error(string text)
		{
			return new JObject { { "error", text } };
		}
	}
}
