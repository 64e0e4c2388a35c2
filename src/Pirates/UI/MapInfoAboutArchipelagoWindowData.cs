/*
 * Holds the archipelago details that the info popup shows: server id, name, user count, a creation
 * value and an icon name. The constructor and the mediator's server-update handler both call Set,
 * which overwrites all five fields at once.
 */
using Pirates.Managers;

namespace Pirates.UI
{
	public class MapInfoAboutArchipelagoWindowData : WindowData
	{
		private int _serverId;
		private string _serverName;
		private int _usersCount;
		/// <summary>
		/// The popup mediator reads this as a number of seconds before the current time, not as a
		/// calendar date.
		/// </summary>
		private int _creationDate;
		private string _icon;

		public MapInfoAboutArchipelagoWindowData(int serverId, string serverName, int usersCount, int creationDate,
			string icon)
		{
			Set(serverId, serverName, usersCount, creationDate, icon);
		}

		public void Set(int serverId, string serverName, int usersCount, int creationDate, string icon)
		{
			_serverId = serverId;
			_serverName = serverName;
			_usersCount = usersCount;
			_creationDate = creationDate;
			_icon = icon;
		}

		public int ServerId
		{
			get { return _serverId; }
		}

		public int UsersCount
		{
			get { return _usersCount; }
		}

		public int CreationDate
		{
			get { return _creationDate; }
		}

		public string ServerName
		{
			get { return _serverName; }
		}

		public string Icon
		{
			get { return _icon; }
		}
	}
}
