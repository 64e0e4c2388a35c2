/*
 * Keeps two MapGrid instances, one for the player's own server and one for viewing other servers,
 * and points Current at whichever matches the world manager. The grids are built on a background
 * task. If an accessor needs them first, InitializeGrid, which every accessor calls, aborts that
 * task and builds them synchronously under the same lock. On each world CHANGE the current grid
 * takes the new server id, and the view grid is cleared when switching to a foreign server.
 */
using Injection;
using Map.Data;
using MVC.Initializations;
using Tasks;

namespace Map
{
	public class MapGridManager : IInitialize
	{
		private readonly PlayerInfo _playerInfo;
		private readonly MapWorldManager _worldManager;
		private readonly MapManager _mapManager;
		private readonly ITaskScheduler _taskScheduler;
		private MapGrid _view;
		private MapGrid _user;
		private MapGrid _current;
		private ITask _initializeTask;
		private readonly object _gridLock = new object();

		public MapGridManager(PlayerInfo playerInfo, MapWorldManager worldManager, MapManager mapManager, ITaskScheduler taskScheduler)
		{
			this._playerInfo = playerInfo;
			this._worldManager = worldManager;
			this._mapManager = mapManager;
			this._taskScheduler = taskScheduler;

			// Checks _user under the lock, so this task and InitializeGrid never both build the
			// grids.
			this._initializeTask = taskScheduler.Execute(() => {
				lock (this._gridLock) {
					if (this._user == null) {
						this._user = new MapGrid(playerInfo, worldManager, mapManager, taskScheduler);
						this._view = new MapGrid(playerInfo, worldManager, mapManager, taskScheduler);
						this._current = this._user;
					}
				}
			}, TaskThreadExecute.Background);

			// Clearing the reference stops InitializeGrid from trying to abort a finished task.
			this._initializeTask.Complete += (task =>
			{
				this._initializeTask = null;
			});

			worldManager.CHANGE += this.WorldManagerOnChange;

		}

		private void InitializeGrid()
		{
			lock (this._gridLock) {
				if (this._initializeTask != null && !this._initializeTask.IsCompleted && this._user == null) {
					this._initializeTask.Abort();
					this._user = new MapGrid(this._playerInfo, this._worldManager, this._mapManager, this._taskScheduler);
					this._view = new MapGrid(this._playerInfo, this._worldManager, this._mapManager, this._taskScheduler);
					this._current = this._user;
					this._initializeTask = null;
				}
			}
		}

		private void WorldManagerOnChange()
		{
			this.InitializeGrid();

			if (this._worldManager.IsUserServer) {
				this._current = this._user;
				this._current.ServerId = this._worldManager.ServerId;
			}
			else {
				this._current = this._view;
				this._current.ServerId = this._worldManager.ServerId;
				this._view.Clear();
			}
		}


		public int GetObjectId(int serverId, Point coords)
		{
			this.InitializeGrid();
			MapCell cell = null;
			if (this._worldManager.ServerId == serverId) {
				cell = this.Current.Get(coords);
			}

			// When both ids match, the User grid's cell wins because this check comes second; any
			// other server id gives -1.
			if (this._worldManager.UserServerId == serverId) {
				cell = this.User.Get(coords);
			}

			return cell != null ? cell.ObjectId : -1;
		}

		public MapCellType GetObjectType(int serverId, Point coords)
		{
			this.InitializeGrid();
			MapCell cell = null;
			if (this._worldManager.ServerId == serverId) {
				cell = this.Current.Get(coords);
			}

			if (this._worldManager.UserServerId == serverId) {
				cell = this.User.Get(coords);
			}

			return cell != null ? cell.Type : MapCellType.None;
		}


		/// <summary>
		/// Returns null when neither grid currently carries that server id.
		/// </summary>
		public MapGrid Get(int serverId)
		{
			this.InitializeGrid();
			if (this._current != null && this._current.ServerId == serverId) {
				return this._current;
			}

			if (this._user != null && this._user.ServerId == serverId) {
				return this._user;
			}

			return null;
		}

		public MapGrid Current
		{
			get {
				this.InitializeGrid();
				return this._current;
			}
		}

		public MapGrid User
		{
			get {
				this.InitializeGrid();
				return this._user;
			}
		}

		public override void Dispose()
		{
			// Makes sure both grids exist before disposing them.
			this.InitializeGrid();
			this._user.Dispose();
			this._view.Dispose();
		}
	}
}
