/*
 * Holds the client's copy of one map server's cells in a sparse array sized by MapManager, and
 * raises ADD, UPDATE, REMOVE and CLEAR as the array changes. The Map overloads place deposits,
 * NPCs and users. A cell holding a different kind of object is removed first (REMOVE, then ADD),
 * while a cell of the same kind is replaced by a new MapCell (UPDATE). Every change also fires
 * that coordinate's subscription. UpdateRegion applies a server response by marking the region,
 * mapping the new data, unmapping whatever is still marked and completing the pending
 * MapGridRegionRequest. A world-manager UPDATE wipes the grid and starts the shield watcher.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Map.Data;
using Tasks;

namespace Map
{
	public class MapGrid
	{
		private readonly OneListener<MapCell> _updateListener = new OneListener<MapCell>();
		private readonly OneListener<MapCell> _addListener = new OneListener<MapCell>();
		private readonly OneListener<MapCell> _removeListener = new OneListener<MapCell>();
		private readonly OneListener _clearListener = new OneListener();

		private readonly MapCell[,] _cells;
		private readonly Dictionary<Point, MapGridSubscribe> _subscribes;
		private readonly PlayerInfo _playerInfo;
		private readonly MapWorldManager _worldManager;
		private readonly MapManager _mapManager;
		/// <summary>
		/// Pending region requests keyed by region, so repeated requests share one object until
		/// UpdateRegion answers it.
		/// </summary>
		private readonly Dictionary<Region, MapGridRegionRequest> _requestRegions;
		/// <summary>
		/// Coordinates of mapped users whose Shield was set, watched by ShieldUpdate.
		/// </summary>
		private readonly HashSet<Point> _userShield;
		private readonly ITaskScheduler _taskScheduler;
		private MapCell _player;
		private Size _size;
		private ITask _shieldUpdateTask;




		public MapGrid(PlayerInfo playerInfo, MapWorldManager worldManager, MapManager mapManager, ITaskScheduler taskScheduler)
		{
			this._playerInfo = playerInfo;
			this._worldManager = worldManager;
			this._mapManager = mapManager;
			this._taskScheduler = taskScheduler;
			this._requestRegions = new Dictionary<Region, MapGridRegionRequest>();
			this._subscribes = new Dictionary<Point, MapGridSubscribe>();
			this._userShield = new HashSet<Point>();

			this._size = this._mapManager.Size;
			this._cells = new MapCell[this._size.width, this._size.height];

			this._worldManager.UPDATE += this.WorldManagerOnUpdate;
		}

		public event System.Action<MapCell> UPDATE
		{
			add { this._updateListener.Add(value); }
			remove { this._updateListener.Remove(value); }
		}

		public event System.Action<MapCell> ADD
		{
			add { this._addListener.Add(value); }
			remove { this._addListener.Remove(value); }
		}

		public event System.Action<MapCell> REMOVE
		{
			add { this._removeListener.Add(value); }
			remove { this._removeListener.Remove(value); }
		}

		public event System.Action CLEAR
		{
			add { this._clearListener.Add(value); }
			remove { this._clearListener.Remove(value); }
		}

		#region Shield

		/// <summary>
		/// Every 0.25 s, looks for shielded users whose Shield flag is now off and re-maps them,
		/// which removes their coords from _userShield. After each change it breaks out of the
		/// foreach, because the set cannot be modified during enumeration. It then scans again
		/// until a pass makes no change.
		/// </summary>
		private IEnumerator ShieldUpdate()
		{
			while (true) {
				var cycle = true;
				while (cycle) {
					cycle = false;

					foreach (var coords in this._userShield) {
						var user = this.Get(coords);
						if (!user.GetData<MapUser>().Shield) {
							this.Map(user.GetData<MapUser>());
							cycle = true;
							break;
						}
					}
				}

				yield return new TaskWait(0.25f);
			}

		}
		#endregion

		private void WorldManagerOnUpdate()
		{
			// The watcher is started only once, on the first world update, and runs on the main
			// thread.
			if (this._shieldUpdateTask == null) {
				this._shieldUpdateTask = this._taskScheduler.Execute(this.ShieldUpdate(), TaskThreadExecute.Main);
			}
			this.Clear();
		}

		public bool IsEmpty(Point coords)
		{
			// Indexes the array directly, so unlike Get it throws for coords outside the grid.
			return this._cells[coords.x, coords.y] == null;
		}

		public MapUser Player
		{
			get { return this._player != null ? this._player.GetData<MapUser>() : null; }
		}


		/// <summary>
		/// Linear scan of every occupied cell; returns the first user with that id, or null.
		/// </summary>
		public MapUser GetUser(int id)
		{
			foreach (var cell in this.Cells) {
				if (cell.Type == MapCellType.User) {
					var user = cell.GetData<MapUser>();
					if (user.id == id) return user;
				}
			}

			return null;
		}

		public MapCell Get(Point cell)
		{
			return this.Get(cell.x, cell.y);
		}

		public MapCell Get(int x, int y)
		{
			if (x >= 0 && x < this._cells.GetLength(0) && y >= 0 && y < this._cells.GetLength(1)) {
				return this._cells[x, y];
			}

			return null;
		}

		public IEnumerable<MapCell> Cells
		{
			get
			{
				// Yields occupied cells column by column: every y for x = 0, then every y for x =
				// 1, and so on.
				for (var x = 0; x < this._cells.GetLength(0); x++) {
					for (var y = 0; y < this._cells.GetLength(1); y++) {
						if (this._cells[x, y] != null) {
							yield return this._cells[x, y];
						}
					}
				}
			}
		}

		/**
		 * ID сервера карты
		 */
		public int ServerId { get; set; }

		public void Map(MapDeposit data)
		{
			// Deposits at x 700 or beyond, or at y 1400 or beyond, are ignored.
			if (data.coords.x >= 700 || data.coords.y >= 1400) return;

			var cell = this.Get(data.coords);
			if (cell == null || !(cell.Data is MapDeposit)) {
				this.UnMap(data.coords);
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;
				this.OnAdd(newCell);
			}
			else {
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;
				this.OnUpdate(newCell);
			}

			this.DispatchSubscribe(data.coords);
		}

		public void Map(MapUser data)
		{
			var cell = this.Get(data.coords);
			// Covers both an empty cell and a cell holding another kind of object; the old cell is
			// unmapped first, so listeners see REMOVE before ADD.
			if (cell == null || !(cell.Data is MapUser)) {
				this.UnMap(data.coords);
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;

				// Each time the local player's cell is mapped, it is remembered and its
				// coordinates are passed to the world manager.
				if (data.id == this._playerInfo.UserId) {
					this._player = newCell;
					this._worldManager.SetUserCoords(this._player.Coords);
				}

				this.OnAdd(newCell);

				if (data.Shield) {
					this._userShield.Add(data.coords);
				}
			}
			else {
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;

				if (data.id == this._playerInfo.UserId) {
					this._player = newCell;
					this._worldManager.SetUserCoords(this._player.Coords);
				}

				this.OnUpdate(newCell);

				// An update of the same kind can turn the shield on or off, so the set is kept in
				// step here.
				if(data.Shield)
					this._userShield.Add(data.coords);
				else
					this._userShield.Remove(data.coords);
			}

			this.DispatchSubscribe(data.coords);
		}

		public void Map(MapNpc data)
		{
			var cell = this.Get(data.coords);
			if (cell == null || !(cell.Data is MapNpc)) {
				this.UnMap(data.coords);
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;
				this.OnAdd(newCell);
			}
			else {
				var newCell = new MapCell(data);
				this._cells[data.coords.x, data.coords.y] = newCell;
				this.OnUpdate(newCell);
			}

			this.DispatchSubscribe(data.coords);
		}

		/// <summary>
		/// REMOVE fires while the cell is still in the array, and subscribers are notified only
		/// after the slot is cleared. An empty cell does nothing. Coords are indexed directly, so
		/// they must be in range.
		/// </summary>
		public void UnMap(Point coords)
		{
			var cell = this._cells[coords.x, coords.y];
			if (cell != null) {
				if (cell == this._player) this._player = null;
				if (cell.Type == MapCellType.User)
					this._userShield.Remove(cell.Coords);

				this.OnRemove(cell);
				this._cells[coords.x, coords.y] = null;

				this.DispatchSubscribe(coords);
			}
		}

		public void MarkToRemove(Point coords)
		{
			var cell = this._cells[coords.x, coords.y];
			if (cell != null) {
				cell.MarkToRemove();
			}
		}

		/// <summary>
		/// Every re-mapped cell is replaced by a new, unmarked MapCell. After the three loops, only
		/// cells missing from the response are still marked, and ClearMarked removes them.
		/// </summary>
		public void UpdateRegion(MapRegion data)
		{
			if (data != null) {
				this.MarkToClear(data.region);

				if (data.deposits != null) {
					foreach (var deposit in data.deposits) {
						this.Map(deposit);
					}
				}

				if (data.npcs != null) {
					foreach (var npc in data.npcs) {
						this.Map(npc);
					}
				}

				if (data.users != null) {
					foreach (var user in data.users) {
						this.Map(user);
					}
				}

				this.ClearMarked(data.region);


				MapGridRegionRequest request;
				// A stored null, or a region nobody requested, leaves the dictionary unchanged.
				if (this._requestRegions.TryGetValue(data.region, out request)) {
					if (request != null) {
						request.Data = data;
						this._requestRegions.Remove(data.region);
					}
				}
			}
		}

		public MapGridRegionRequest RequestRegion(Point cell)
		{
			return this.RequestRegion(new Region {x = cell.x, y = cell.y, width = 1, height = 1});
		}

		/// <summary>
		/// The request is stored under the region as it stands after MapManager.UpdateRegion, which
		/// takes the region by ref.
		/// </summary>
		public MapGridRegionRequest RequestRegion(Region region)
		{
			MapGridRegionRequest result;
			if (!this._requestRegions.TryGetValue(region, out result)) {
				result = new MapGridRegionRequest(region);
				this._mapManager.UpdateRegion(ref region, true, this.ServerId);
				this._requestRegions[region] = result;
			}

			return result;
		}

		public MapGridRegionRequest RequestRegion(Point coords, int radius)
		{
			// The origin is clamped at 0 but the size is not reduced: coords (3, 10) with radius 5
			// give x 0, y 5, width 10, height 10.
			var region = new Region {
				x = System.Math.Max(0, coords.x - radius),
				y = System.Math.Max(0, coords.y - radius),
				width = radius * 2,
				height = radius * 2
			};

			return this.RequestRegion(region);
		}

		/// <summary>
		/// Out-of-bounds points are skipped and duplicates dropped. Cells already present go
		/// straight into the result unless force re-requests them. The result object subscribes to
		/// ADD, REMOVE and UPDATE in its constructor, before UpdateCell is called.
		/// </summary>
		public MapGridRequestCellResult RequestCells(Point[] cells, bool force = false)
		{
			var requests = new List<Point>();
			var results = new List<MapCell>();
			foreach (var cell in cells) {
				if (this.InBounds(cell)) {
					var v = this.Get(cell);
					if (v == null || force) {
						if (!requests.Contains(cell)) {
							requests.Add(cell);
						}
					}
					else {
						if (!results.Contains(v)) {
							results.Add(v);
						}
					}
				}
			}

			var result = new MapGridRequestCellResult(this, requests, results);
			if (!result.IsCompleted) {
				foreach (var cell in requests) {
					this.UpdateCell(cell);
				}
			}


			return result;
		}

		/// <summary>
		/// Cells are dropped without a REMOVE per cell. Listeners get a single CLEAR, and every
		/// subscription is disposed and forgotten.
		/// </summary>
		public void Clear()
		{
			this.RemoveAll();
			foreach (var subscribe in this._subscribes.Values) {
				subscribe.Dispose();
			}

			this._subscribes.Clear();
			this._clearListener.Invoke();
		}

		public void ClearRegion(Region region)
		{
			// Region.Right and Region.Bottom are clipped to the grid size.
			for (var x = region.x; x < System.Math.Min(this._size.width, region.Right); x++) {
				for (var y = region.y; y < System.Math.Min(this._size.height, region.Bottom); y++) {
					this.UnMap(new Point(x, y));
				}
			}
		}

		public void MarkToClear(Region region)
		{
			for (var x = region.x; x < System.Math.Min(this._size.width, region.Right); x++) {
				for (var y = region.y; y < System.Math.Min(this._size.height, region.Bottom); y++) {
					this.MarkToRemove(new Point(x, y));
				}
			}
		}

		public void ClearMarked(Region region)
		{
			for (var x = region.x; x < System.Math.Min(this._size.width, region.Right); x++) {
				for (var y = region.y; y < System.Math.Min(this._size.height, region.Bottom); y++) {
					var c = new Point(x, y);
					var cell = this.Get(c);
					if (cell != null && cell.IsMarkedToRemove) {
						this.UnMap(c);
					}
				}
			}
		}

		public void UpdateCell(Point cell)
		{
			this._mapManager.UpdateCell(cell, this.ServerId);
		}

		public bool InBounds(Point cell)
		{
			return this._size.Contains(cell);
		}

		public IMapGridSubscribe Subscribe(Point coords)
		{
			MapGridSubscribe subscribe;
			if (!this._subscribes.TryGetValue(coords, out subscribe)) {
				subscribe = new MapGridSubscribe();
				this._subscribes[coords] = subscribe;
			}

			return subscribe;
		}

		#region Event's
		protected void DispatchSubscribe(Point point)
		{
			MapGridSubscribe subscribe;
			if (this._subscribes.TryGetValue(point, out subscribe)) {
				subscribe.Dispatch();
			}
		}

		protected void OnAdd(MapCell cell)
		{
			this._addListener.Invoke(cell);
		}

		protected void OnUpdate(MapCell cell)
		{
			this._updateListener.Invoke(cell);
		}

		protected void OnRemove(MapCell cell)
		{
			this._removeListener.Invoke(cell);
		}

		#endregion

		/// <summary>
		/// Also drops pending region requests and every grid event listener.
		/// </summary>
		public virtual void Dispose()
		{
			this.RemoveAll();

			this._requestRegions.Clear();

			this._addListener.RemoveAll();
			this._removeListener.RemoveAll();
			this._clearListener.RemoveAll();
			this._updateListener.RemoveAll();
		}

		private void RemoveAll()
		{
			System.Array.Clear(this._cells, 0, this._cells.Length);
			this._player = null;
			this._userShield.Clear();
		}

		public class MapGridRegionRequest
		{

			private readonly Region _region;
			private MapRegion _data;
			private readonly OneListener<MapRegion> _completedListener = new OneListener<MapRegion>();


			public MapGridRegionRequest(Region region)
			{
				this._region = region;
			}

			public Region Region
			{
				get { return this._region; }
			}

			public MapRegion Data
			{
				get { return this._data; }
				// Completion fires on each assignment and then drops all listeners, so a handler
				// added after Data is set is not called unless Data is set again.
				set {
					this._data = value;
					this._completedListener.Invoke(this._data);
					this._completedListener.RemoveAll();
				}
			}

			public event System.Action<MapRegion> COMPLETED
			{
				add { this._completedListener.Add(value); }
				remove { this._completedListener.Remove(value); }
			}
		}


		/// <summary>
		/// Per-coordinate change notifier returned by Subscribe; Dispose removes its handlers.
		/// </summary>
		public class MapGridSubscribe : System.IDisposable, IMapGridSubscribe
		{
			private readonly OneListener _changeListener = new OneListener();


			public event System.Action CHANGE
			{
				add { this._changeListener.Add(value); }
				remove { this._changeListener.Remove(value); }
			}

			public void Dispatch()
			{
				this._changeListener.Invoke();
			}

			public void Dispose()
			{
				this._changeListener.RemoveAll();
			}
		}
	}
}
