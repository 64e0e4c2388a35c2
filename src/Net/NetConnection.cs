/*
 * JSON connection built on Connection: Initialize picks host and port, creates the TCP client,
 * wires it as sender, receiver and parser source, and subscribes logging handlers and the tick.
 * Each Update runs the auto-connect timers and the base queue processing, then drains parsed
 * packets, routing error packets to the error listener and the rest to the packet listener.
 * Outgoing objects become JSON sent as UTF-8 with one trailing zero byte, and each top-level key
 * is recorded in the packet history.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Constants;
using JsonFx;

using Pirates;
using IO = System.IO;
using Pirates.Managers;
using Common.Utilities;
using Utilities;

using Logger = Common.Utilities.Logger;

namespace Net
{
	public class NetConnection : Connection
	{
		private const int kMaxConnectionCountTries = 3;
		[Injection.Inject]
		INotificationManager _notificationManager;

		[Injection.Inject]
		NetPing _ping;

		[Injection.Inject]
		NetListener _listener;

		[Injection.Inject]
		ErrorListener _errorListener;

		[Injection.Inject]
		INetConnectionSettingsProvider _settingsProvider;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		[Injection.Inject]
		GameConfiguration _configuration;
		public bool Carpacho = false;

		Net.Logs.PacketLogs _logs;
		bool _isDeveloperConnect;

		public bool autoConnect;
		public string DeveloperId = "1";
		public string DeveloperHost = "127.0.0.1";
		public int DeveloperPort = 8080;
		float _connectionTimer;
		int _countTries = kMaxConnectionCountTries;

		[UnityEngine.SerializeField]
		private float _holdTime = 5;

		public NetConnection()
		{
			_isDeveloperConnect = false;
		}

		#region Properties

		public Net.Logs.PacketLogs Logs
		{
			get
			{
				return _logs;
			}
		}
		public bool IsDeveloperConnect
		{
			get { return _isDeveloperConnect; }
			set { _isDeveloperConnect = value; }
		}

		#endregion

		#region Send :
		public void Send(string json)
		{
			// One byte more than the encoded text, left as 0; "{}" encodes to 2 bytes and is sent
			// as 3.
			var length = Encoding.UTF8.GetByteCount(json) + 1;
			var bytes = new Byte[length];
			Encoding.UTF8.GetBytes(json, 0, json.Length, bytes, 0);
			base.Send(bytes);

			// The JSON is parsed back only after sending, to log each top-level key as outgoing,
			// so the text must be a JSON object for the cast to succeed.
			var x = JsonReader.Deserialize(json);
			var dic = (IDictionary<string, object>)x;
			foreach (var item in dic)
			{
				_logs.Push(item.Key, item.Value, Net.Logs.PacketLogIO.Out);
			}
			Logger.Log("[SEND] " + json);
		}

		public void Send(Object value)
		{
			Send(JsonWriter.Serialize(value));
		}
		#endregion

		/// <summary>
		/// Each Update in between lets the base class see the state change: the first can raise
		/// CLOSE after Close, the second can raise CONNECTED if the client is already up.
		/// </summary>
		public void Reconnect()
		{
			UnityEngine.Debug.Log("[NetConnection][Reconnect]");
			Close();
			Update();
			Connect(this.DeveloperHost, this.DeveloperPort);
			Update();
		}

		#region Event Handlers:
		void NetConnection_ERROR(System.Exception exception)
		{
			Logger.LogError("[Connection] Error" + exception);
		}

		void NetConnection_CLOSE()
		{
			Logger.LogError("[Connection] CLOSE");
			DebugTime.Track("Connect - close");
		}
		void NetConnectionConnected()
		{
			Common.Utilities.Logger.Log("[Connection] CONNECT");
			DebugTime.Stop("Connect");

			if (ConnectionClient == null)
			{
				return;
			}

			// Receiving starts only from the CONNECTED handler, once the connection has been seen;
			// with Carpacho set the socket is closed right after.
			ConnectionClient.BeginReceive();

			if (Carpacho)
			{
				ConnectionClient.Close();
			}

		}
		void NetConnectionConnection(string host, int port)
		{
			Common.Utilities.Logger.LogError("[Connection] CONNECTION TO: " + host + ":" + port);
			DebugTime.Start("Connect");
		}
		#endregion

		public void Connect()
		{
			_connectionTimer = 0f;
			Connect(this.DeveloperHost, this.DeveloperPort);
		}

		/// <summary>
		/// Retries every _holdTime seconds while disconnected. _countTries is compared before being
		/// decremented, so starting from 3 the attempts see 3, 2, 1, 0 and -1, and the fifth also
		/// raises a timeout error and resets the count.
		/// </summary>
		void UpdateConnectionTimer()
		{
			_connectionTimer += DeltaTime;
			if (_connectionTimer > _holdTime)
			{
				_connectionTimer = 0f;
				Logger.Log("UpdateConnectionTimer - try to CONNECT...");
				Connect(this.DeveloperHost, this.DeveloperPort);

				if(_countTries-- < 0)
				{
					OnError(new System.TimeoutException("Connection timeout"));
					_countTries = kMaxConnectionCountTries;
				}
			}
			
		}

		/// <summary>
		/// While auto-connect is off it is switched on after _holdTime seconds, so retries begin
		/// even when the settings provider disabled it.
		/// </summary>
		void UpdateEnableConnectionTimer()
		{
			_connectionTimer += DeltaTime;
			if (_connectionTimer > _holdTime)
			{
				_connectionTimer = 0f;
				autoConnect = true;
				MVC.Log.Info(Pirates.Channel.Diagnostics, "EnableAutoConnect");
			}
		}

		protected override void Update()
		{
			if (!Connected && autoConnect)
			{
				UpdateConnectionTimer();
			}
			if (!autoConnect)
			{
				UpdateEnableConnectionTimer();
			}
			if (ConnectionClient == null)
			{
				return;
			}

			base.Update();

			JsonPacket packet;
			// Drains every packet parsed so far in a single frame, stopping when Receive returns
			// null.
			while ((packet = Queue.Receive<JsonPacket>()) != null)
			{
				DebugTime.Track("[Packet] " + packet.key);

				if (packet.error != null)
				{
					Common.Utilities.Logger.LogError("[Packet-Error] " + packet.key + ", message:" + packet.error);
					if (_errorListener != null)
					{
						// A key-specific error handler takes precedence; otherwise the error text,
						// passed through TextsUtilites.GetErrorTime, is shown by the notification
						// manager and the default handler runs.
						if (_errorListener.Has(packet.key))
						{
							_errorListener.Invoke(packet.key, packet.value);

						}
						else
						{
							string textErrorTime = TextsUtilites.GetErrorTime(Convert.ToString(packet.error), _localizationManager);
							_notificationManager.NotifyError(textErrorTime);
							_errorListener.Default(packet.key, packet.value, packet.error);
						}
					}
				}
				else
				{
					// gmConsole packets print their "text" entry when the value is a dictionary
					// that holds one, else the whole value; they still reach the listener below.
					if (packet.key.Equals("gmConsole"))
					{
						object gmConsoleMessage = packet.value;

						if (packet.value is IDictionary<string, object>)
						{
							IDictionary<string, object> dic = (IDictionary<string, object>)gmConsoleMessage;
							gmConsoleMessage = dic.ContainsKey("text") ? dic["text"] : gmConsoleMessage;
						}
						Logger.LogConsole(gmConsoleMessage);
					}
					else
					{
						Common.Utilities.Logger.Log("[Packet] " + packet.key);
					}

					if (_listener != null)
					{
						_listener.Invoke(packet.key, packet.value);
					}
				}
			}
		}

		public int ExpectPacketSize
		{
			get { return Queue.ExpectSize; }
		}
		public int LoadBufferSize
		{
			get { return Queue.LoadSize; }
		}
		public int LastReceive
		{
			get { return Queue.LastReceive; }
		}

		protected override void Initialize()
		{
			// Host sources from lowest to highest precedence: field defaults, pre-production,
			// production (wins if both flags are set), injected settings only when neither flag is
			// set, then PlayerPrefs on Windows and macOS standalone players.
			if (Defines.PREDPROD == true)
			{
				DeveloperHost = Configuration.PredprodHost;
				DeveloperPort = Configuration.PredprodPort;
				if (UnityEngine.Application.isEditor)
				{
					UnityEngine.Debug.Log("[TCPSocketConnection][Connect] test connection replace on predprod host and port.");
				}
			}
			if (Defines.PRODUCTION == true)
			{
				DeveloperHost = Configuration.ProductionHost;
				DeveloperPort = Configuration.ProductionPort;
				if (UnityEngine.Application.isEditor)
				{
					UnityEngine.Debug.Log("[TCPSocketConnection][Connect] test connection replace on production host and port.");
				}
			}

			if (_settingsProvider != null && Defines.PREDPROD == false && Defines.PRODUCTION == false)
			{
				DeveloperId = _settingsProvider.Id;
				DeveloperHost = _settingsProvider.Host;
				DeveloperPort = _settingsProvider.Port;
				autoConnect = _settingsProvider.AutoConnect;
			}

			if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer
				|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer))
			{
				if (UnityEngine.PlayerPrefs.HasKey(GameConstants.DevIdKey))
				{
					DeveloperId = UnityEngine.PlayerPrefs.GetString(GameConstants.DevIdKey);
				}
				if (UnityEngine.PlayerPrefs.HasKey(GameConstants.HostKey))
				{
					DeveloperHost = UnityEngine.PlayerPrefs.GetString(GameConstants.HostKey);
				}
				if (UnityEngine.PlayerPrefs.HasKey(GameConstants.PortKey))
				{
					DeveloperPort = UnityEngine.PlayerPrefs.GetInt(GameConstants.PortKey);
				}
			}

			_logs = new Net.Logs.PacketLogs(_configuration.NetLogLimit);

			var client = new TCPSocketConnection(2097152);

			Queue.Parser = new JsonPacketParser(client, _listener, _errorListener, _logs);
			ConnectionClient = client;
			Receiver = client;
			CONNECTION += NetConnectionConnection;
			CONNECTED += NetConnectionConnected;
			CLOSE += NetConnection_CLOSE;
			ERROR += NetConnection_ERROR;
			LOG_MESSAGE += OnLogMessage;

			TICK += Update;

			// && binds tighter than ||, so autoConnect is required only in the Windows editor;
			// pre-production, production and the Windows player always connect at startup and
			// force autoConnect on.
			if (Defines.PREDPROD == true
				|| Defines.PRODUCTION == true 
				|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer
				|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor && autoConnect)
			{
				autoConnect = true;
				if (autoConnect)
				{
					Connect(this.DeveloperHost, this.DeveloperPort);
				}


			}

		}

		private void OnLogMessage(string message)
		{
			Common.Utilities.Logger.LogError("[Connection] " + message);
		}

		public override void Dispose()
		{
		}
	}
}
