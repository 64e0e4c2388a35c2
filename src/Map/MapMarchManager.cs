/*
 * Holds one MarchManager per server id and hands out the managers for the current world and for
 * the user's home server. On each world change it creates, injects and initializes a manager for
 * the new server if none exists yet. A new manager raises UPDATE, and also USER_MAP_UPDATE when it
 * belongs to the user's server. Every world change then asks the server for that world's marches.
 * Parse routes incoming watchtower attack reports to the manager of each report's server.
 */
using System;
using System.Collections.Generic;
using Pirates.Types;
using Locations.Logics;
using Common.Data;
using Injection;
using Pirates.Managers;

namespace Map {
	public class MapMarchManager : Managers.Manager {
		[Inject] IInjector _injector;

		[Inject] MapWorldManager _worldManager;
		[Inject] MapServerRequest _mapServerRequest;
		
		[Inject] PlayerInfo _playerInfo;

		readonly OneListener _userMapUpdateListener = new OneListener();
		readonly OneListener _updateListener = new OneListener();
	
		readonly Dictionary<int,MarchManager> _worldMarches = new Dictionary<int, MarchManager>();

		public MapMarchManager() {
		}

		public event Action USER_MAP_UPDATE {
			add { _userMapUpdateListener.Add(value); }
			remove { _userMapUpdateListener.Remove(value); }
		}
		
		public event Action UPDATE {
			add { _updateListener.Add(value); }
			remove { _updateListener.Remove(value); }
		}
		
		protected override void Initialize() {
			base.Initialize();
			
			_worldManager.CHANGE += WorldManagerOnChange;
		}
		
		public bool Available { get { return Current != null; } }
		public MarchManager Get(int serverId) {
			MarchManager worldManager;
			_worldMarches.TryGetValue(serverId, out worldManager);
			return worldManager;
		}
		/// <summary>
		/// Both accessors return null when no manager exists for the required server.
		/// </summary>
		public MarchManager Current { get { return Get(_worldManager.ServerId); } }
		public MarchManager User { get { return Get(_worldManager.UserServerId); } }
		
		public override void Dispose() {
			// Every per-server manager is disposed before the table is cleared.
			foreach (var worldMarches in _worldMarches.Values) {
				worldMarches.Dispose();
			}
			
			_worldMarches.Clear();

			base.Dispose();
		}
		
		public void Parse(MapWatchtower data) {
			foreach (var attackingData in data.marches) {
				// Get returns null for a server that has no manager; such marches are skipped.
				var marchManager = Get(attackingData.serverId);
				if (marchManager != null) {
					marchManager.Set(attackingData);
				}
			}
		}

		void WorldManagerOnChange() {
			// Create manager
			if (!_worldMarches.ContainsKey(_worldManager.ServerId)) {
				var marchManager = new MarchManager(_worldManager.ServerId);
				// The manager is injected before it is registered and initialized, so its
				// dependencies are in place when InitializeObject runs and when UPDATE listeners
				// look it up.
				_injector.Inject(marchManager);
				_worldMarches[_worldManager.ServerId] = marchManager;
				marchManager.InitializeObject();
				_updateListener.Invoke();
				
				if (_worldManager.IsUserServer) {
					_userMapUpdateListener.Invoke();
				}
			}
		
			// Request
			_mapServerRequest.mapGetMarches(_worldManager.ServerId);
		}
	}
}
