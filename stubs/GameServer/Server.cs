// Stand-in for the game's server: not the server rebuilt, but the plain program that lets the client's code run.
// It listens on 127.0.0.1 only and speaks the client's own framing (src/Net): the client sends UTF-8 JSON
// `{"<request>": <args>}` ended by one 0 byte; the server sends a 4-byte big-endian length, then the zlib-compressed
// UTF-8 JSON `{"<key>": <value>}`. It keeps one player's state in memory, loaded from player.json beside it, and the
// game design from design.json, and answers each request with the reply or push that the client's listeners wait
// for. Requests are answered by methods marked [Request("name")] in the partial class Server (one file per area).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Marks a method of Server that answers the client request of that name: void Name(Session session, JToken args).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class RequestAttribute : Attribute
	{
		public readonly string Name;

		/// <summary>Where several areas answer one request, the lower Order answers first (the request's own reply is 0).</summary>
		public int Order { get; set; }

		public RequestAttribute(string name)
		{
			Name = name;
		}
	}

	public delegate void RequestHandler(Session session, JToken args);

	public partial class Server : IDisposable
	{
		private readonly Dictionary<string, RequestHandler> _handlers = new Dictionary<string, RequestHandler>();
		private readonly List<Session> _sessions = new List<Session>();
		// The lock of the player's state, the server itself: a test that reads the state locks the server as its threads do.
		private object _sync => this;
		private TcpListener _listener;
		private Thread _acceptThread;

		/// <summary>The player's state (player.json), changed by the requests.</summary>
		public JObject Player { get; private set; }

		/// <summary>The game design (design.json): the initialization record and the languages.</summary>
		public JObject Design { get; private set; }

		public int Port { get; private set; }

		/// <summary>Where the server writes its log lines; null keeps it quiet.</summary>
		public TextWriter Log = Console.Out;

		/// <summary>Raised for each request received, before it is answered (on the connection's thread).</summary>
		public event Action<string, JToken> REQUEST;

		/// <param name="playerFile">the player's state to start from, beside design.json (new-player.json: a new player)</param>
		public Server(string dataFolder = null, string playerFile = "player.json")
		{
			dataFolder = dataFolder ?? AppContext.BaseDirectory;
			Player = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, playerFile)));
			Design = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "design.json")));

			var answers = typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.SelectMany(method => method.GetCustomAttributes<RequestAttribute>(false).Select(attribute => new { method, attribute }))
				.OrderBy(answer => answer.attribute.Order);
			foreach (var answer in answers)
			{
				// A request may be answered by methods of several areas (each adds its replies or pushes).
				RequestHandler existing;
				_handlers.TryGetValue(answer.attribute.Name, out existing);
				_handlers[answer.attribute.Name] = existing + (RequestHandler)Delegate.CreateDelegate(typeof(RequestHandler), this, answer.method);
			}
		}

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port, see Port).</summary>
		public void Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			_acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
			_acceptThread.Start();
			StartSupport();
			WriteLog("listening on 127.0.0.1:" + Port);
		}

		public void Stop()
		{
			StopSupport();
			if (_listener != null)
			{
				_listener.Stop();
				_listener = null;
			}
			lock (_sessions)
			{
				foreach (var session in _sessions)
				{
					session.Close();
				}
				_sessions.Clear();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>Sends a push to every connected client.</summary>
		public void Push(string key, object value)
		{
			lock (_sessions)
			{
				foreach (var session in _sessions)
				{
					session.Send(key, value);
				}
			}
		}

		/// <summary>One frame as the client's PacketQueueParser and JsonPacketParser read it.</summary>
		public static byte[] Frame(string json)
		{
			byte[] packed;
			using (var memory = new MemoryStream())
			{
				using (var zlib = new ZLibStream(memory, CompressionLevel.Fastest))
				{
					var text = Encoding.UTF8.GetBytes(json);
					zlib.Write(text, 0, text.Length);
				}
				packed = memory.ToArray();
			}

			var frame = new byte[4 + packed.Length];
			BinaryPrimitives.WriteInt32BigEndian(frame, packed.Length);
			Buffer.BlockCopy(packed, 0, frame, 4, packed.Length);
			return frame;
		}

		internal void WriteLog(string line)
		{
			var log = Log;
			if (log != null)
			{
				lock (log)
				{
					log.WriteLine("[GameServer] " + line);
				}
			}
		}

		private void AcceptLoop()
		{
			var listener = _listener;
			while (true)
			{
				Socket socket;
				try
				{
					socket = listener.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}

				var session = new Session(this, socket);
				lock (_sessions)
				{
					_sessions.Add(session);
				}
				WriteLog("client connected from " + socket.RemoteEndPoint);
				new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "GameServer client" }.Start();
			}
		}

		private void ReadLoop(Session session)
		{
			var buffer = new byte[65536];
			var message = new MemoryStream();
			try
			{
				int count;
				while ((count = session.Socket.Receive(buffer)) > 0)
				{
					for (var i = 0; i < count; i++)
					{
						if (buffer[i] != 0)
						{
							message.WriteByte(buffer[i]);
							continue;
						}

						var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
						message.SetLength(0);
						Handle(session, text);
					}
				}
			}
			catch (Exception exception)
			{
				if (!(exception is SocketException || exception is ObjectDisposedException))
				{
					WriteLog("connection ended by " + exception);
				}
			}

			lock (_sessions)
			{
				_sessions.Remove(session);
			}
			session.Close();
			WriteLog("client disconnected");
		}

		private void Handle(Session session, string text)
		{
			var request = JObject.Parse(text);
			foreach (var property in request.Properties())
			{
				WriteLog("<- " + property.Name);
				var handler = REQUEST;
				if (handler != null)
				{
					handler(property.Name, property.Value);
				}

				RequestHandler requestHandler;
				if (!_handlers.TryGetValue(property.Name, out requestHandler))
				{
					// The client waits for nothing it does not get; an unknown request is only logged.
					WriteLog("no answer for " + property.Name);
					continue;
				}

				lock (_sync)
				{
					requestHandler(session, property.Value);
				}
			}
		}
	}

	/// <summary>One client's connection.</summary>
	public class Session
	{
		private readonly Server _server;
		internal readonly Socket Socket;

		public Session(Server server, Socket socket)
		{
			_server = server;
			Socket = socket;
		}

		/// <summary>Sends {"key": value} to this client.</summary>
		public void Send(string key, object value)
		{
			var json = JsonConvert.SerializeObject(new JObject { { key, value == null ? null : JToken.FromObject(value) } }, Formatting.None);
			var frame = Server.Frame(json);
			_server.WriteLog("-> " + key);
			lock (this)
			{
				try
				{
					Socket.Send(frame);
				}
				catch (Exception exception)
				{
					_server.WriteLog("send failed: " + exception.Message);
				}
			}
		}

		/// <summary>The error form of a reply: {"key": {"error": text}}, which the client routes to ErrorListener.</summary>
		public void SendError(string key, string error)
		{
			Send(key, new JObject { { "error", error } });
		}

		public void Close()
		{
			try
			{
				Socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			Socket.Close();
		}
	}
}
