/*
 * Builds the sorted list of troops at the player's base by merging the location's unit pool with
 * its garrison slots. When an offline manager is set, its data is returned instead. If the
 * player's location is not loaded yet, CreateData returns null and listens for Loading. When the
 * player's own location loads, the handler fills Data through the setter, which notifies
 * observers.
 */
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Managers;
using Pirates.Managers.Data;
using Pirates.Records;
using UnityEngine;

namespace Pirates.Managers.Proxy {
	public sealed class TroopsInPoolProxy : TroopsProxy<TroopsData[]> {
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private UnitRecordMap _unitRecordMap;

		private OfflineManager _offlineManager;

		protected override TroopsData[] CreateData() {
			if( this._offlineManager != null ) {
				return this._offlineManager.GetTroopsOnBase();
			}

			TroopsData[] troops = null;

			// The user location is read straight away when it is present; otherwise the result
			// stays null until the Loading handler fills it.
			if( this._locationModel.User ) {
				troops = this.CollectData( this._locationModel.User );
			} else {
				this._locationModel.Loading += this.LocationModelOnLoading;
			}

			return troops;
		}

		private void LocationModelOnLoading( Location location ) {
			// Only the player's own location counts. The handler unsubscribes before assigning, so
			// it fills Data once.
			if( location.IsSelf ) {
				this._locationModel.Loading -= this.LocationModelOnLoading;
				// This assignment goes through the TroopsProxy setter, which calls SetChanged, so
				// observers learn about data that arrived late.
				this.Data = this.CollectData( location: location );
			}
		}

		private TroopsData[] CollectData( Location location ) {
			var poolCollection = location.Get<LocationUnitPool>().Collection;
			var garrisonCollection = location.Get<LocationGarrisonLogic>().Collection;

			var troopsList = new System.Collections.Generic.List<TroopsData>( capacity: poolCollection.Count );
			
			// Each pool entry becomes its own TroopsData, with the icon and name taken from the
			// level record and the train position taken from the unit record.
			foreach( var itemLevelCount in poolCollection ) {
				var unitRecord = _unitRecordMap.GetById( itemLevelCount.id );
				var unitLevelRecord = unitRecord.GetLevelInfo( itemLevelCount.level );
				troopsList.Add( new TroopsData( id: unitRecord.id, icon: unitLevelRecord.prefabInfo, name: unitLevelRecord.name, level: itemLevelCount.level, count: itemLevelCount.count, trainPosition: unitRecord.trainPosition ) );
			}

			foreach( var garrisonComponent in garrisonCollection ) {
				foreach( var garrisonItemLevelCount in garrisonComponent.GarrisonSlots ) {
					// A garrison slot merges into the pool entry with the same id and level. For
					// example, a pool entry with id 5, level 2 and count 10 plus a slot with id 5,
					// level 2 and count 3 gives count 13. The lookup is a linear FindIndex for
					// every slot.
					var index = troopsList.FindIndex( match: s => s.Id == garrisonItemLevelCount.id && s.Level == garrisonItemLevelCount.level );

					if( index != -1 ) {
						troopsList[ index ].Count += garrisonItemLevelCount.count;
					} else {
						// A garrison-only unit is added through the five-argument constructor, so
						// its TrainPosition is 0 rather than the record's value.
						var unitRecord = _unitRecordMap.GetById( garrisonItemLevelCount.id );
						var unitLevelRecord = unitRecord.GetLevelInfo( garrisonItemLevelCount.level );
						troopsList.Add( new TroopsData( id: unitRecord.id, icon: unitLevelRecord.prefabInfo, name: unitLevelRecord.name, level: garrisonItemLevelCount.level, count: garrisonItemLevelCount.count ) );
					}
				}
			}

			var troopsArray = troopsList.ToArray();

			// Orders the merged array with Map.ComparerTrainPosition. The comparer is built from
			// the unit record map.
			System.Array.Sort<TroopsData>( array: troopsArray, comparer: new Map.ComparerTrainPosition<TroopsData>( recordMap: _unitRecordMap ) );

			return troopsArray;
		}
	}
}
