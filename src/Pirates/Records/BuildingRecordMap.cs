/*
 * Indexes building records after each Parse, once by id for single lookups and once by type for
 * grouped lists, and keeps the raw array for scans such as the base-id search. Parse rebuilds both
 * indexes and then notifies PARSE subscribers, so listeners see complete indexes. Lookups on
 * unknown keys return null or a shared empty read-only list. BuildingLevelRecord is a plain
 * per-level holder of stats, prefab names and linked ids.
 */
namespace Pirates.Records
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Pirates.Types;
	using UnityEngine;
	using global::Utilities;
	
	public class BuildingLevelRecord
	{
	    public int obstacleCount;
	    
	    public int hitpoints;
	    
	    public int capacity;
	    
	    public int param;

	    public int radius;

		public int hourlyRate;
		
		public int hidingBuildingId;
		
		public string prefab;
		
		public string prefabInfo;
		
		public string prefabIcon;
		
		public int damage;
		
		public int damageTypeId;
		
		public int defense;
        
        public int ratingPoints;
		public int destroyExp;

        public int spellActionId;
        
        public int experience;
	}
	
	public class BuildingRecordMap : IDisposable
	{
		private readonly IntDictionary<BuildingRecord> _buildingRecordDictionary;
		private readonly IntDictionary<List<BuildingRecord>> _buildingsByType;
        /// <summary>
        /// One shared empty instance is returned for every type that has no records.
        /// </summary>
        private readonly ReadOnlyCollection<BuildingRecord> _empty;
	    
		private BuildingRecord[] _collection;
	    
        /// <summary>
        /// Subscribers added through PARSE are kept here and invoked at the end of Parse.
        /// </summary>
        private readonly OneListener _parseListener = new OneListener();

        public event Action PARSE
        {
            add { _parseListener.Add(value); }
            remove { _parseListener.Remove(value); }
        }
	    
	    public BuildingRecord[] Collection { get { return _collection; } }

		public BuildingRecordMap()
        {
            _buildingRecordDictionary = new IntDictionary<BuildingRecord>(0);
			_buildingsByType = new IntDictionary<List<BuildingRecord>>(0);
            _empty = new List<BuildingRecord>().AsReadOnly();
        }
	    
		public BuildingRecord GetBuildingRecord(int buildingId)
		{
			BuildingRecord result;
			// An unknown id leaves result null, so callers get null.
			_buildingRecordDictionary.TryGetValue(buildingId, out result);
			return result;
		}
		
		public List<BuildingRecord> GetBuildingRecordsByBaseId(int baseId)
		{
		    var list = new List<BuildingRecord>();
		    // Requires Parse to have run, since _collection is set there; a new list is built on
		    // each call and is empty when no record has that base id.
		    foreach (var record in _collection)
		    {
		        if (record.baseId == baseId)
		            list.Add(record);
		    }
		    return list;
		}

		public ReadOnlyCollection<BuildingRecord> GetBuildingRecords(int type)
		{
		    List<BuildingRecord> list;
			_buildingsByType.TryGetValue(type, out list);
			// AsReadOnly wraps the stored list without copying it, so the wrapper shows later
			// changes to that list.
			if (list != null)
				return list.AsReadOnly();
			return _empty;
		}

		public ReadOnlyCollection<BuildingRecord> GetBuildingRecords(ParentType type)
		{
			// Forwards the ParentType's Value as the integer type key.
			return GetBuildingRecords(type.Value);
		}

		public void Parse(BuildingRecord[] data)
		{
			_collection = data;
			
			_buildingRecordDictionary.Clear();
			// The id map gets the record count and the type map a twentieth of it: 200 records
			// give 200 and 10.
			_buildingRecordDictionary.ExpandCapacity(data.Length);
			_buildingsByType.Clear();
			_buildingsByType.ExpandCapacity(data.Length / 20);

			foreach (var buildingRecord in _collection)
			{
				// A duplicate id overwrites the earlier entry, so the last record with that id
				// wins, while every record is still added to its type list.
				_buildingRecordDictionary[buildingRecord.id] = buildingRecord;
				
				List<BuildingRecord> list;
				if (!_buildingsByType.TryGetValue(buildingRecord.type, out list))
				{
					list = new List<BuildingRecord>();
					_buildingsByType[buildingRecord.type] = list;
				}
				list.Add(buildingRecord);
			}

			// Fires only after both indexes are rebuilt.
			_parseListener.Invoke();
		}

		public void Dispose()
		{
			_buildingRecordDictionary.Clear();
			_buildingsByType.Clear();
			_collection = null;
		}	
	}
}
