/*
 * Keeps an in-memory history of the latest network packets, each stamped with key, value, local
 * time and direction, and forwards each entry to a file logger. Every access to the history and
 * its limit is serialized on one lock object.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common.Utilities;
using Constants;
using JsonFx;
using Pirates;
using System;
using System.Diagnostics;
using System.IO;

namespace Net.Logs
{

	public class PacketLogs
	{
		/// <summary>
		/// Maximum kept entries, 500 by default; changing it does not trim anything until the next
		/// Push.
		/// </summary>
		private int _limit;

		private readonly object _sync = new object();
		private readonly PacketLogsFile _file = new PacketLogsFile();
		private readonly Queue<PacketLog> _collection = new Queue<PacketLog>();

		public PacketLogs(int netLogLimit = 500)
		{
			_limit = netLogLimit;
		}

		public PacketLog[] Collection
		{
			get
			{
				lock (_sync)
				{
					// Returns a copy, so callers can iterate it without holding the lock.
					return _collection.ToArray();
				}
			}
		}
		public Int32 Limit
		{
			get
			{
				lock (_sync)
				{
					return _limit;
				}
			}
			set
			{
				lock (_sync)
				{
					_limit = value;
				}
			}
		}

		public void Push(string key, object value, PacketLogIO io)
		{
			lock (_sync)
			{
				PacketLog packet = new PacketLog { key = key, value = value, time = DateTime.Now, io = io, };

				_collection.Enqueue(packet);
				_file.Push(packet);

				// Oldest entries go first: with a limit of 500 the 501st push removes the first
				// entry, and a limit of 0 leaves the history empty after each push.
				while (_collection.Count > _limit)
				{
					_collection.Dequeue();
				}
			}
		}

		public void Clear()
		{
			lock (_sync)
			{
				_collection.Clear();
				// Only memory is emptied; a separator line goes to the file logger to mark where
				// the clear happened.
				_file.Push("-------------------------------------");
			}
		}
	}

	public class PacketLogsFile
	{
		public PacketLogsFile()
		{
		}

		public void Push(PacketLog packet)
		{
		}
		public void Push(string packet)
		{
		}

		private void Write(PacketLog packet)
		{
			var log = String.Format("{0} | {1} | {2} | {3}", packet.time.ToString("HH:mm:ss:fff").PadRight(11), packet.io.ToString().PadRight(3), packet.key.PadRight(20), JsonWriter.Serialize(packet.value));
			Write(log);
		}

		private void Write(string packet)
		{
			packet = Regex.Unescape(packet);
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			folder = Path.Combine(folder, "Error Log");
			var name = Process.GetCurrentProcess().ProcessName + "_" + Process.GetCurrentProcess().Id;

			using (var stream = new FileStream(Path.Combine(folder, name) + ".txt", FileMode.OpenOrCreate, FileAccess.Write))
			{
				var bytes = System.Text.Encoding.UTF8.GetBytes(packet + Environment.NewLine);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}

	/// <summary>
	/// One logged packet; io marks its direction, with Out used for sent packets.
	/// </summary>
	public class PacketLog
	{
		public string key;
		public object value;
		public DateTime time;
		public PacketLogIO io;
	}
}
