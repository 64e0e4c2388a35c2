/*
 * Holds the map world's server list, the server currently shown, and the user's home server and
 * coordinates, and raises events when these change. UpdateWorld replaces the list, raises UPDATE,
 * then forces a switch to the user's server so CHANGE fires with the new server object.
 * SetUserServer sets both user fields and switches servers; SetUserCoords only raises
 * USER_COORDS_CHANGED. UpdateServer merges fresh data into the existing server entry.
 */
using System;
using System.Linq;
using Managers;
using Pirates;
using Pirates.Managers;

namespace Map
{
	public class MapWorldManager : Manager
	{
		[Injection.Inject]
		private LocalizationManager _localizationManager;
		
		private MapServer[] _servers;

		private MapServer _current;

		private int _userServerId;

		private Point _userCoords;

		private readonly OneListener _changeListener = new OneListener();

		private readonly OneListener _updateListener = new OneListener();

		private readonly OneListener _userCoordsChangedListener = new OneListener();

		private readonly OneListener<int> _updateServerListener = new OneListener<int>();

		public event Action CHANGE
		{
			add { _changeListener.Add(value); }
			remove { _changeListener.Remove(value); }
		}

		public event Action UPDATE
		{
			add { _updateListener.Add(value); }
			remove { _updateListener.Remove(value); }
		}

		public event Action USER_COORDS_CHANGED
		{
			add { _userCoordsChangedListener.Add(value); }
			remove { _userCoordsChangedListener.Remove(value); }
		}

		public event Action<int> UPDATE_SERVER
		{
			add { _updateServerListener.Add(value); }
			remove { _updateServerListener.Remove(value); }
		}

		public void Clear()
		{
			// Clear drops the servers and the current selection without raising events; the user's
			// server and coordinates are kept.
			_servers = null;
			_current = null;
		}

		public void UpdateWorld(MapServer[] servers)
		{
			_servers = servers;
			
			_updateListener.Invoke();
			
			Change(_userServerId, true);
		}

		public void Change(int id, bool force = false)
		{
			// Switches only when nothing is selected, the id differs or force is set; an id
			// missing from the list leaves the current server unchanged and raises nothing.
			if (_current == null || _current.id != id || force)
			{
				var server = Get(id);
				
				if (server != null)
				{
					_current = server;
					_changeListener.Invoke();
				}
			}
		}

		public void SetUserServer(int serverId, Point coords, bool force = false)
		{
			// SetUserServer does not raise USER_COORDS_CHANGED even when the coordinates change.
			_userServerId = serverId;
			_userCoords = coords;
			Change(serverId, force);
		}

		public void SetUserCoords(Point coords)
		{
			if (_userCoords != coords)
			{
				_userCoords = coords;
				_userCoordsChangedListener.Invoke();
			}
		}
		
		public bool Available
		{
			get { return _servers != null; }
		}

		public Point UserCoords
		{
			get { return _userCoords; }
		}

		public int UserServerId
		{
			get { return _userServerId; }
		}

		public bool IsUserServer
		{
			get { return _userServerId == ServerId; }
		}

		public int ServerId
		{
			// 0 when no server is selected.
			get { return _current != null ? _current.id : 0; }
		}

		public MapServer Current
		{
			get { return _current; }
		}

		public MapServer Get(int id)
		{
			return _servers == null ? null : _servers.FirstOrDefault(s => s.id == id);
		}

		public string GetNameByServerId(int id)
		{
			var data = Get(id);
			return data == null ? string.Empty : _localizationManager.Get(data.name);
		}

		public MapServer[] Collection
		{
			get { return _servers; }
		}

		public void UpdateServer(MapServer data)
		{
			var server = Get(data.id);
			// Copies into the existing entry so holders of that MapServer see the new values;
			// listeners receive only the id.
			server.CopyFrom(data);
			_updateServerListener.Invoke(data.id);
		}
	}
}
