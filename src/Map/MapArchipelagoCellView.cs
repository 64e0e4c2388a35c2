/*
 * The world object for one map cell. It sits at the cell's world position and loads a prefab
 * chosen from record data. Deposits use the prefab for their level, NPCs use their record's
 * prefab, and user bases use a skin chosen by skin id and command centre level. Each falls back to
 * a default per type when the record is missing. User bases with a shield also get a shield view
 * added to the same object. SetContent ends with a distance check against the archipelago
 * manager's look cell, which loads or unloads the view.
 */
using Injection;
using Pirates;
using Records;
using UnityEngine;
using Utilities;

namespace Map
{
	public class MapArchipelagoCellView : ViewLoader
	{
		#region Fields

		[Inject] private MapConverter _mapConverter;
		[Inject] private MapDecorRecordMap _mapDecorRecordMap;
		[Inject] private MapDepositRecordMap _mapDepositRecordMap;
		[Inject] private MapNpcRecordMap _mapNpcRecordMap;
		[Inject] private MapUserRecordMap _mapUserRecordMap;
		[Inject] private MapLocationSkinsRecordMap _mapLocationSkinsRecordMap;
		[Inject] private MapArchipelagoManager _mapViewManager;
		[Inject] private MapManager _mapManager;
		[Inject] private IInject _inject;

		public bool Injected;

		private MapArchipelagoShieldView _shield;

		private Point _mapCoords;
		private string _prefabName;
		private MapCell _mapCell;

		#endregion

		#region Props

		public Point MapCoords
		{
			get { return _mapCoords; }
			set
			{
				_mapCoords = value;
				// The setter moves the transform as well as storing the coordinates.
				transform.localPosition = _mapConverter.ToWorldVector3(value);
			}
		}

		public MapCell MapCell
		{
			get { return _mapCell; }
		}

		#endregion

		#region Settings

		/// <summary>
		/// CellType is set before SetViewByMapCell, because the default prefab choice reads it. The
		/// final distance check can unload a view that was just requested if the cell is far from
		/// the look cell.
		/// </summary>
		public void SetContent(MapCell mapCell)
		{
			_mapCell = mapCell;
			ResetY = false;
			if (Application.isEditor)
			{
				name = mapCell.Type + " " + MapCoords;
			}
			Verbose = false;
			MapCoords = mapCell.Coords;
			CellType = mapCell.Type;

			SetViewByMapCell(mapCell);

			MapViewManagerOnLookCell(_mapViewManager.LookCell);
		}

		#endregion

		public MapCellType CellType { get; private set; }

		public override void Dispose()
		{
			RemoveShield();
			base.Dispose();
		}
		
		/// <summary>
		/// The two thresholds give hysteresis. The view unloads when the distance reaches
		/// HideDistance and reloads only when it drops below ShowDistance. With ShowDistance 10 and
		/// HideDistance 12, a distance of 11 leaves the current state alone.
		/// </summary>
		private void MapViewManagerOnLookCell(Point point)
		{
			var d = Point.Distance(ref point, ref _mapCoords);
			if (_mapManager.HideDistance <= d && Loaded)
			{
				UnloadView();
			}
			else if (!Loaded && _mapManager.ShowDistance > d)
			{
				ReloadView();
			}
		}

		private void SetViewByMapCell(MapCell mapCell)
		{
			switch (mapCell.Type)
			{
				case MapCellType.Decor:
					SetMapDecor(mapCell);
					break;

				case MapCellType.Deposit:
					SetMapDeposit(mapCell.GetData<MapDeposit>());
					break;

				case MapCellType.Npc:
					SetMapNpc(mapCell.GetData<MapNpc>());
					break;

				case MapCellType.User:
					SetMapUser(mapCell.GetData<MapUser>());
					break;
			}
		}

		private void SetMapDecor(MapCell cell)
		{
			LoadDefaultView();
		}

		private void SetMapDeposit(MapDeposit deposit)
		{
			if (deposit == null)
			{
				LoadDefaultView();
				return;
			}
            
			MapDepositRecord record = _mapDepositRecordMap.Get(deposit.id);
			if (record != null)
			{
				// The deposit's level indexes the record's levels array to pick that level's
				// prefab.
				LoadView(record.levels[deposit.level].prefab, false);
			}
			else
			{
				LoadDefaultView();
			}
		}

		private void SetMapNpc(MapNpc npc)
		{
			MapNpcRecord record = _mapNpcRecordMap.Get(npc.id);
			if (record != null)
			{
				LoadView(record.prefab, false);
			}
			else
			{
				LoadDefaultView();
			}
		}

		private void SetMapUser(MapUser user)
		{
			MapLocationSkinRecord record = _mapLocationSkinsRecordMap.Get(user.skinId, user.commandCenterLevel);
			if (record != null)
			{
				LoadView(record.prefab, false);
			}
			else
			{
				LoadDefaultView();
			}
			
			// The shield follows the user's Shield flag on every SetContent, being added or
			// disposed to match.
			if (user.Shield)
			{
                LoadShield();
            } else {
                RemoveShield();
            }
		}

        /// <summary>
        /// The shield component is added and injected only once; later calls reuse it and load the
        /// shield prefab again.
        /// </summary>
        private void LoadShield()
        {
            if(_shield == null)
            {
                _shield = gameObject.AddComponent<MapArchipelagoShieldView>();
                _inject.Inject(_shield);
            }
            _shield.LoadView("active_shield_green_low", false);
        }

        private void RemoveShield()
        {
            if (_shield)
            {
                _shield.Dispose();
            }
        }


		public override void LoadView(string prefabName, bool destroyCurrent = false, bool reloading = false, bool callEvent = true)
		{
			_prefabName = prefabName;
			base.LoadView(prefabName, destroyCurrent, reloading, callEvent);
		}

		public void ReloadView()
		{
			if (!string.IsNullOrEmpty(_prefabName))
			{
				LoadView(_prefabName);
			}
			else
			{
				LoadDefaultView();
			}
		}

		/// <summary>
		/// Decor and User share the same fallback prefab.
		/// </summary>
		protected override void LoadDefaultView()
		{
			switch (CellType)
			{
				case MapCellType.Decor:
					LoadView("basedefault");
					break;

				case MapCellType.Deposit:
					LoadView("depositdefault");
					break;

				case MapCellType.Npc:
					LoadView("npcdefault");
					break;

				case MapCellType.User:
					LoadView("basedefault");
					break;
			}
		}
	}
}
