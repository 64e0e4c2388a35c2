/*
 * Drives one socket client from the update loop, buffering outgoing packets until a connection has
 * been seen and turning the client's connect, close, error and log signals into events. Error and
 * log callbacks from the client only enqueue under a lock; Update drains them, detects a new
 * connection, flushes pending sends, then calls LateUpdate, which detects a lost connection. Bytes
 * from the receiver are pushed into a PacketQueue for a subclass to read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Net
{
	public abstract class Connection : Managers.Manager
	{
		/// <summary>
		/// Milliseconds by Environment.TickCount that must pass after a connection is detected
		/// before sends go out; earlier sends are queued.
		/// </summary>
		const int SendConnectDelay = 10;

		private readonly InvokerOneListener<Close> _closeEvent = new InvokerOneListener<Close>();
		private readonly InvokerOneListener<Connected> _connectedEvent = new InvokerOneListener<Connected>();
		private readonly InvokerOneListener<Connect> _connectionEvent = new InvokerOneListener<Connect>();
		private readonly InvokerOneListener<Error> _errorEvent = new InvokerOneListener<Error>();
		private readonly InvokerOneListener<LogMessage> _logMessagesEvent = new InvokerOneListener<LogMessage>();
		private readonly Queue<Exception> _errorQueue = new Queue<Exception>();
		private readonly Queue<string> _logMessageQueue = new Queue<string>();
		private readonly Queue<byte[]> _sendQueue = new Queue<byte[]>();
		int _connectStartTime = Environment.TickCount;

		private IReceive _receiver;
		private PacketQueue _packetQueue;
		private bool _connected;
		private IConnection _client;

		protected Connection()
		{
		}

		public event Close CLOSE
		{
			add { _closeEvent.Add(value); }
			remove { _closeEvent.Remove(value); }
		}
		public event Connected CONNECTED
		{
			add { _connectedEvent.Add(value); }
			remove { _connectedEvent.Remove(value); }
		}
		public event Connect CONNECTION
		{
			add { _connectionEvent.Add(value); }
			remove { _connectionEvent.Remove(value); }
		}
		public event Error ERROR
		{
			add { _errorEvent.Add(value); }
			remove { _errorEvent.Remove(value); }
		}
		public event LogMessage LOG_MESSAGE
		{
			add { _logMessagesEvent.Add(value); }
			remove { _logMessagesEvent.Remove(value); }
		}
		public virtual IReceive Receiver
		{
			get { return _receiver; }
			set
			{
				// Swapping receivers moves the RECEIVE subscription and drops queued errors and
				// log messages; assigning the same instance changes nothing.
				if (_receiver != value)
				{
					if (_receiver != null)
					{
						_receiver.RECEIVE -= ReceiverReceiveHandler;
						lock (_errorQueue)
						{
							_errorQueue.Clear();
						}
						lock (_logMessageQueue)
						{
							_logMessageQueue.Clear();
						}
					}

					_receiver = value;

					if (_receiver != null)
					{
						_receiver.RECEIVE += ReceiverReceiveHandler;
					}
				}
			}
		}
		public virtual IConnection ConnectionClient
		{
			get { return _client; }
			set
			{
				if (_client != value)
				{
					if (_client != null)
					{
						_client.ERROR -= ErrorHandler;
						_client.LOG_MESSAGE -= LogMessageHandler;
					}

					_client = value;

					if (_client != null)
					{
						_client.ERROR += ErrorHandler;
						_client.LOG_MESSAGE += LogMessageHandler;
					}
				}
			}
		}

		/// <summary>
		/// The callback only enqueues under the lock; the exception is raised as the ERROR event
		/// later, from Update.
		/// </summary>
		private void ErrorHandler(Exception exception)
		{
			lock (_errorQueue)
			{
				_errorQueue.Enqueue(exception);
			}
		}
		private void LogMessageHandler(string message)
		{
			lock (_logMessageQueue)
			{
				_logMessageQueue.Enqueue(message);
			}
		}

		public void Connect(string host, int port)
		{
			if (ConnectionClient == null)
			{
				OnError(new NullReferenceException("Trying to connect to the socket when the object is null"));
				return;
			}

			// Sends queued for a previous connection are discarded first; CONNECTION fires as soon
			// as the client's Connect call returns, not when the socket is up.
			_sendQueue.Clear();
			ConnectionClient.Connect(host, port);

			_connectionEvent.Invoker = handler => handler(host, port);
			_connectionEvent.Invoke();
		}
		public void Close()
		{
			MVC.Log.Info(Pirates.Channel.Diagnostics, "Close");

			if (ConnectionClient == null)
			{
				OnError(new NullReferenceException("Trying to close the socket when the object is null"));
				return;
			}

			ConnectionClient.Close();
			Queue.ClearBuffer();
		}
		public void Send(byte[] buffer)
		{
			if (ConnectionClient == null)
			{
				OnError(new NullReferenceException("Trying to send a socket when the object is null"));
				return;
			}

			// Connected at tick 5000, a send at 5004 is queued, while one at 5010 first flushes
			// the queue, so packets keep their order.
			if (!_connected || Environment.TickCount - _connectStartTime < SendConnectDelay)
			{
				_sendQueue.Enqueue(buffer);
				return;
			}

			if (_sendQueue.Count != 0)
			{
				while (_sendQueue.Count != 0)
				{
					ConnectionClient.Send(_sendQueue.Dequeue());
				}
			}

			ConnectionClient.Send(buffer);
		}

		public bool Connected
		{
			get { return _connected; }
		}
		public string Host
		{
			get { return ConnectionClient.Host; }
		}
		public int Port
		{
			get { return ConnectionClient.Port; }
		}

		public virtual PacketQueue Queue
		{
			get { return _packetQueue ?? (_packetQueue = new PacketQueue()); }
			set { _packetQueue = value; }
		}

		protected virtual void Update()
		{
			if (ConnectionClient == null)
			{
				return;
			}

			lock (_errorQueue)
			{
				foreach (Exception errorQueueException in _errorQueue)
				{
					OnError(errorQueueException);
				}

				_errorQueue.Clear();
			}
			lock (_logMessageQueue)
			{
				foreach (string logMessageQueueMessage in _logMessageQueue)
				{
					OnLogMessage(logMessageQueueMessage);
				}

				_logMessageQueue.Clear();
			}

			// _connected trails the client's state: false to true is handled here, true to false
			// in LateUpdate.
			if (!_connected && ConnectionClient.Connected)
			{
				_connected = true;
				_connectStartTime = Environment.TickCount;
				OnConnect();
			}

			// Sends queued while connecting go out once the delay has passed, even if no new Send
			// call arrives.
			if (_connected && _sendQueue.Count != 0)
			{
				if (Environment.TickCount - _connectStartTime >= SendConnectDelay)
				{
					while (_sendQueue.Count != 0)
					{
						ConnectionClient.Send(_sendQueue.Dequeue());
					}
				}
			}

			LateUpdate();
		}

		protected virtual void LateUpdate()
		{
			if (ConnectionClient == null)
			{
				return;
			}

			if (_connected && !ConnectionClient.Connected)
			{
				_connected = false;
				OnClose();
			}
		}

		protected void OnConnect()
		{
			_connectedEvent.Invoker = handler => handler();
			_connectedEvent.Invoke();
		}
		/// <summary>
		/// A close or an error discards unsent buffers, so nothing queued before it goes out on a
		/// later connection.
		/// </summary>
		protected void OnClose()
		{
			_sendQueue.Clear();
			_closeEvent.Invoker = handler => handler();
			_closeEvent.Invoke();
		}
		protected void OnError(Exception exception)
		{
			_sendQueue.Clear();
			_errorEvent.Invoker = handler => handler(exception);
			_errorEvent.Invoke();
		}
		protected void OnLogMessage(string message)
		{
			_logMessagesEvent.Invoker = handler => handler(message);
			_logMessagesEvent.Invoke();
		}

		private void ReceiverReceiveHandler(Byte[] buffer)
		{
			DebugTime.Track("NET-RECEIVE:" + buffer.Length);
			Queue.Push(buffer);
		}
	}
}
