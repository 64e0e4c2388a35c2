/*
 * Reports whether the player's own location is loaded, and fires AVAILABLE when the location model
 * starts loading a location marked IsSelf. Available checks LocationModel.User.
 */
using System;
using Injection;
using Locations;
using MVC.Initializations;

namespace Map
{
	public class MapLocationManager : IInitialize
	{
		[Inject]
		private LocationModel _locationModel;
		
		[Inject]
		private PlayerInfo _playerInfo;
		
		private readonly OneListener _availableListener = new OneListener();
		
		public event Action AVAILABLE
		{
			add { this._availableListener.Add(value); }
			remove { this._availableListener.Remove(value); }
		}

		public bool Available
		{
			get { return this.User != null; }
		}
		
		public Location User
		{
			get { return this._locationModel.User; }
		}

		protected override void Initialize()
		{
			base.Initialize();
			this._locationModel.Loading += this.LocationModelOnLoading;
		}

		private void LocationModelOnLoading(Location location)
		{
			// Locations without IsSelf are ignored.
			if (location.IsSelf) {
				this._availableListener.Invoke();
			}
		}

		public override void Dispose()
		{
		}
	}
}
