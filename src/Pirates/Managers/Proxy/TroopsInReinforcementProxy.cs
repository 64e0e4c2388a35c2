/*
 * Lists the reinforcement marches standing at the player's coordinates, each with its sender and
 * troops. When an offline manager is set, its data is returned instead. If the march user exists,
 * the proxy subscribes to its CHANGE event and collects data at once. Otherwise it returns null
 * and waits for USER_MAP_UPDATE, which only adds the CHANGE subscription. Each CHANGE rebuilds the
 * data and assigns Data, which notifies observers.
 */
using System.Linq;
using Pirates.Managers.Data;
using UnityEngine;

namespace Pirates.Managers.Proxy {
	public sealed class TroopsInReinforcementProxy : TroopsProxy<ReinforcementMarchData[]> {
		[Injection.Inject]
		private Map.MapUserMarchManager _mapUserMarchManager;

		[Injection.Inject]
		private Map.MapMarchManager _mapMarchManager;

		[Injection.Inject]
		private PlayerInfo _playerInfo;

		[Injection.Inject]
		private Map.MapUserManager _mapUserManager;
		
		[Injection.Inject]
		private Records.UnitRecordMap _unitRecordMap;

		private OfflineManager _offlineManager;

		protected override ReinforcementMarchData[] CreateData() {
			if( this._offlineManager != null ) {
				return this._offlineManager.GetReinforcementMarchData();
			}

			if( this._mapMarchManager.User ) {
				this._mapMarchManager.User.CHANGE += this.UserOnChange;
			} else {
				this._mapMarchManager.USER_MAP_UPDATE += this.MapMarchManagerOnUserMapUpdate;
				// Returning null leaves the proxy's cache empty, so the next Data read calls
				// CreateData again.
				return null;
			}

			return this.CollectData();
		}

		/// <summary>
		/// This handler stays subscribed after it fires, and it adds itself again when the user is
		/// still missing; the listener keeps a single copy of it.
		/// </summary>
		private void MapMarchManagerOnUserMapUpdate() {
			if( this._mapMarchManager.User ) {
				this._mapMarchManager.User.CHANGE += this.UserOnChange;
			} else {
				this._mapMarchManager.USER_MAP_UPDATE += this.MapMarchManagerOnUserMapUpdate;
			}
		}

		private ReinforcementMarchData[] CollectData() {
			var marches = this._mapMarchManager.User.GetMarches();

			// A null march list yields null, so the next Data read tries again. A list with no
			// matching marches yields an empty array, which stays cached.
			if( marches == null ) {
				return null;
			}

			// Keeps only marches whose destination equals the player's coordinates and whose
			// status is Standing. The next line also drops marches that carry no units. Both
			// filters are lazy and run in the foreach.
			marches = marches.Where( m => m.To == this._mapUserManager.Coords && m.Status == Map.MarchStatus.Standing );
			marches = marches.Where( m => m.Units.Length > 0 );

			var data = new System.Collections.Generic.List<ReinforcementMarchData>();

			foreach( var march in marches ) {
				var troops = new System.Collections.Generic.List<TroopsData>();

				foreach( var itemLevelCount in march.Units ) {
					var unitRecord = this._unitRecordMap.GetById( itemLevelCount.id );
					var unitLevelRecord = unitRecord.GetLevelInfo( itemLevelCount.level );
					troops.Add( new TroopsData( id: unitRecord.id, icon: unitLevelRecord.prefabInfo, name: unitLevelRecord.name, level: itemLevelCount.level, count: itemLevelCount.count ) );
				}

				// ArrivedTime is filled from the march's RemainingTime. The sender name comes from
				// the march owner.
				data.Add( new ReinforcementMarchData( arrivedTime: march.RemainingTime, senderName: march.Owner.name, troops: troops.ToArray() ) );
			}

			return data.ToArray();
		}

		private void UserOnChange() {
			// Assigns through the setter, so every CHANGE on the march user reaches observers with
			// freshly built data.
			this.Data = this.CollectData();
		}
	}
}
