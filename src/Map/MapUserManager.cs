/*
 * Exposes the user's map identity. It gives the MapUser from the grid manager, the base skin icon
 * looked up by skin id and command center level, and coordinates and server id from the world
 * manager. BaseName is stored here and raises NAME_CHANGED only when the new value differs.
 */
using System;
using Records;

namespace Map
{
	public class MapUserManager
	{
		[Injection.Inject]
		private MapWorldManager _worldManager;

		[Injection.Inject]
		private MapLocationSkinsRecordMap _mapLocationSkinsRecordMap;
		
		[Injection.Inject]
		private MapGridManager _gridManager;

		private string _baseName;

		private readonly OneListener _nameChangedListener = new OneListener();

		public event Action NAME_CHANGED
		{
			add { _nameChangedListener.Add(value); }
			remove { _nameChangedListener.Remove(value); }
		}
		
		public MapUser User
		{
			get { return _gridManager.User.Player; }
		}

		public string BaseSkin
		{
			get
			{
				// Yields null when no player is on the grid or no skin record matches.
				if (User == null) return null;
				var data = _mapLocationSkinsRecordMap.Get(User.skinId, User.commandCenterLevel);
				return data != null ? data.icon : null;
			}
		}

		public string BaseName
		{
			get { return _baseName; }
			set
			{
				if (_baseName != value)
				{
					_baseName = value;
					_nameChangedListener.Invoke();
				}
			}
		}

		public Point Coords
		{
			get { return _worldManager.UserCoords; }
		}

		public int ServerId
		{
			get { return _worldManager.UserServerId; }
		}
	}
}
